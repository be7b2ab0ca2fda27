/*
 * Tracks what a physics body is touching and reacts to contact. Collision callbacks record which
 * tagged surfaces (Target, Ground, Player) are in contact in a list without duplicates, which
 * other code reads through CurrentCollision. Entering a collision also plays a random touch sound,
 * throttled by a short delay. Trigger entry, when TriggerReact is on, notifies the touched object
 * through an "Enter" message. A "Batut" trigger also bounces the body upward and adds score. The
 * flags TriggerReact and CollisionDetectEnabled gate most of this and are set from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntityClass : MonoBehaviour
{
    public enum CollisionType { Na, Ground, Player, Target, Default }

    private bool _activeEffect = true;

    /// <summary>
    /// Holds each contact kind at most once: every add below checks Contains first, so a single
    /// Remove on exit clears it.
    /// </summary>
    private List<CollisionType> _currentCollision = new List<CollisionType>();

    private bool _triggerReact;
    private bool _collisionDetectEnabled;
    /// <summary>
    /// Seconds during which further touch sounds are suppressed after one starts playing.
    /// </summary>
    private float _touchDelay = 0.15f;
    private bool _touchPlaying;
    public GameObject Explode;

    public virtual void Click()
    {
    }

    /// <summary>
    /// Spawns the Explode prefab at most once per delay window: the first call clears
    /// _activeEffect, later calls exit at once, and the flag is restored after delay seconds.
    /// </summary>
    private IEnumerator Effect(float delay)
    {
        if (_activeEffect)
        {
            Instantiate(Explode, transform.position, Quaternion.identity);
            _activeEffect = false;
        }
        else
            yield break;

        yield return new WaitForSeconds(delay);
        _activeEffect = true;
    }

    /// <summary>
    /// The _touchPlaying flag makes overlapping collisions within _touchDelay produce a single
    /// sound; it is cleared only after the wait, even when no sound manager exists.
    /// </summary>
    private IEnumerator TouchSfx()
    {
        if (_touchPlaying)
            yield break;
        else
            _touchPlaying = true;

        if (Globals.SoundM != null)
        {
            // The integer overload excludes the upper bound, so rnd is 1 through 8; values 1 to 7
            // pick Touch1 to Touch7 and the default case covers 8.
            int rnd = Random.Range(1, 9);
            switch (rnd)
            {
                case 1:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch1));
                    break;

                case 2:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch2));
                    break;

                case 3:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch3));
                    break;

                case 4:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch4));
                    break;

                case 5:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch5));
                    break;

                case 6:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch6));
                    break;

                case 7:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch7));
                    break;

                default:
                    Globals.SoundM.StartCoroutine(Globals.SoundM.PlayKnocking(Globals.Sounds.Touch8));
                    break;
            }
        }

        yield return new WaitForSeconds(_touchDelay);
        _touchPlaying = false;
    }

    public List<CollisionType> CurrentCollision
    {
        get
        {
            return _currentCollision;
        }
    }

    public bool TriggerReact
    {
        get
        {
            return _triggerReact;
        }

        set
        {
            _triggerReact = value;
        }
    }

    public bool CollisionDetectEnabled
    {
        get
        {
            return _collisionDetectEnabled;
        }

        set
        {
            _collisionDetectEnabled = value;
        }
    }

    /// <summary>
    /// Runs even when CollisionDetectEnabled is off, so Target and Ground contacts are recorded on
    /// first touch regardless; Player contact is only picked up by OnCollisionStay.
    /// </summary>
    private void OnCollisionEnter(Collision collisionInfo)
    {
        StartCoroutine(TouchSfx());
        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            if (contact.otherCollider == null)
                continue;

            switch (contact.otherCollider.tag)
            {
                case "Target":
                    if (!CurrentCollision.Contains(CollisionType.Target))
                        CurrentCollision.Add(CollisionType.Target);
                    break;

                case "Ground":
                    if (!CurrentCollision.Contains(CollisionType.Ground))
                        CurrentCollision.Add(CollisionType.Ground);
                    break;
            }
        }
    }

    /// <summary>
    /// Re-adds contacts each physics step while enabled, so a contact lost from the list is
    /// restored as long as touching continues.
    /// </summary>
    private void OnCollisionStay(Collision collisionInfo)
    {
        if (!CollisionDetectEnabled)
            return;

        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            if (contact.otherCollider == null)
                continue;

            switch (contact.otherCollider.tag)
            {
                case "Player":
                    if (!CurrentCollision.Contains(CollisionType.Player))
                        CurrentCollision.Add(CollisionType.Player);
                    break;

                case "Target":
                    if (!CurrentCollision.Contains(CollisionType.Target))
                        CurrentCollision.Add(CollisionType.Target);
                    break;

                case "Ground":
                    if (!CurrentCollision.Contains(CollisionType.Ground))
                        CurrentCollision.Add(CollisionType.Ground);
                    break;
            }
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (!CollisionDetectEnabled)
            return;

        // A collision that ends carries no contact points, so the other collider is read from the
        // collision itself.
        Collider other = collisionInfo.collider;
        // Only the three tracked tags remove an entry; other tags leave the list unchanged.
        if (other != null)
        {
            switch (other.tag)
            {
                case "Player":
                    CurrentCollision.Remove(CollisionType.Player);
                    break;

                case "Target":
                    CurrentCollision.Remove(CollisionType.Target);
                    break;

                case "Ground":
                    CurrentCollision.Remove(CollisionType.Ground);
                    break;
            }
        }
    }

    /// <summary>
    /// The Enter message goes to the other collider's parent if it has one, so a compound object
    /// handles the notice at its root; DontRequireReceiver keeps this from erroring when nothing
    /// answers.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!TriggerReact)
            return;

        if (other.transform.parent != null)
        {
            other.transform.parent.SendMessage("Enter", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            other.gameObject.SendMessage("Enter", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
        if (other.tag.Equals("Batut"))
        {
            // Vertical speed is zeroed first, so every bounce starts from rest vertically and the
            // push does not depend on how fast the body was falling.
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
            // Upward force scales with mass so different bodies get the same velocity change; the
            // horizontal parts reuse the current velocity as force values.
            rigidbody.AddForce(new Vector3(rigidbody.velocity.x, Settings.BatutPowerCoef * rigidbody.mass, rigidbody.velocity.z));
            if (Globals.SoundM != null)
                Globals.SoundM.PlaySound(Globals.Sounds.Batut);

            LevelManager.Instance.AddScore(Settings.BatutBounceScore);
        }
    }

    /// <summary>
    /// Disables trigger reactions for delay seconds, then turns them back on, so repeated trigger
    /// entries in that window are ignored.
    /// </summary>
    private IEnumerator TriggerReactRecover(float delay)
    {
        TriggerReact = false;
        yield return new WaitForSeconds(delay);
        TriggerReact = true;
    }
}
