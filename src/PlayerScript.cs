/*
 * Handles the player body's collisions and bonus pickups during a level. Each Update,
 * CollisionProcess reads the EntityClass CurrentCollision list. Touching Ground fails the level
 * once and swaps the body for a broken prefab. Resting on Target builds up time until it passes
 * Settings.WinTime, then Win is sent once with the star count to the LevelManager. Pickup methods
 * bump stars or score, or start coroutines for the magnet, clock and control bonuses.
 */
using System;
using UnityEngine;
using System.Collections;

public class PlayerScript : EntityClass {

    public GameObject SantaBroken;

    private float _restartDelay = 3f;
    /// <summary>
    /// Seconds spent nearly still on the Target, which fall again while off it.
    /// </summary>
    private float _targetTime;
    private bool _countTime;
    private tk2dSprite _sprite;
    /// <summary>
    /// Set on the first Ground contact so the fail and break run only once.
    /// </summary>
    private bool _restartLevel;
    private LevelManager _levelManager;
    private bool _isWin;
    private int _starCount;
    /// <summary>
    /// Set by the glue bonus, after which Target contact stops the body.
    /// </summary>
    private bool _targetGlue;

    private void Start()
    {
        TriggerReact = true;
        _sprite = GetComponentInChildren<tk2dSprite>();
        // The coroutine's first pass runs inside Start, so when the tagged LevelManager exists,
        // _levelManager is set before the first Update uses it.
        StartCoroutine(Init());
        if (tag.Equals("Player"))
        {
            CollisionDetectEnabled = true;            
        }
    }

    private IEnumerator Init()
    {
        while (_levelManager == null)
        {
            _levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
            yield return new WaitForEndOfFrame();
        }
    }

    private void FixedUpdate()
    {
        // Pins the body to the z = 0 plane on every physics step.
        rigidbody.position = new Vector3(rigidbody.position.x, rigidbody.position.y, 0f);

    }

	
    private void Update()
    {

        CollisionProcess();

        if (_levelManager.IsWin)
        {
            // Once the level manager reports a win, the body becomes kinematic so physics no
            // longer moves it.
            rigidbody.isKinematic = true;
        }

    }

    private void CollisionProcess()
    {

        bool targetDetect=false;
        for (int i = 0; i < CurrentCollision.Count; i++)
        {
            switch (CurrentCollision[i])
            {
                case CollisionType.Na:
                    break;
                case CollisionType.Ground:
                    if (!_restartLevel)
                    {
                        if(Globals.SoundM!=null)
                            Globals.SoundM.PlaySound(Globals.Sounds.OnGround);
                        _restartLevel = true;
                        _levelManager.SendMessage("Fail", SendMessageOptions.DontRequireReceiver);
                        // The broken copy is shifted so its "Pivot" child lands on the player's
                        // position, then turned about that pivot by the player's z rotation.
                        GameObject broken=(GameObject)Instantiate(SantaBroken, transform.position, Quaternion.identity);
                        Vector3 startOffset = broken.transform.FindChild("Pivot").position - transform.position;
                        broken.transform.Translate(-startOffset);                        
                        broken.transform.RotateAround(broken.transform.FindChild("Pivot").position, Vector3.forward,transform.rotation.eulerAngles.z);

                        Transform pivot = broken.transform.FindChild("Pivot");
                        foreach (Rigidbody bodyPart in broken.GetComponentsInChildren<Rigidbody>())
                        {
                            // Each part gets a horizontal force of 1500 to 4500 with a random
                            // sign, so val 3000 with rand 0.3 becomes -3000, and the y component
                            // is the pivot's world y.
                            float val=UnityEngine.Random.Range(1500f, 4500f);
                            float rand=UnityEngine.Random.Range(0f, 1f);
                            if (rand>0.5f)
                                val*=1f;
                            else
                                val*=-1f;
                            bodyPart.AddForce(new Vector3(val, pivot.position.y, 0f));
                        }
                        // Deactivating the player stops its Update, so no further collisions are
                        // processed.
                        gameObject.SetActive(false);
                    }
                    break;
                case CollisionType.Target:                    
                    if (_targetGlue)
                    {
                        // With glue, velocity is zeroed on every frame of Target contact unless
                        // the body is kinematic.
                        if (!rigidbody.isKinematic)
                            rigidbody.velocity=Vector3.zero;
                    }
                    targetDetect = true;                                     
                    if (_targetTime > Settings.WinTime && !_isWin)
                    {
                        _isWin = true;
                        if (Globals.SoundM != null)
                            Globals.SoundM.PlaySound(Globals.Sounds.LevelFinished);
                        _levelManager.SendMessage("Win", _starCount,SendMessageOptions.DontRequireReceiver);
                        Debug.Log("win");
                    }
                    break;
                default:
                    break;
            }
        }               

        if (targetDetect)
        {
            // Time counts only while speed is under 1. Off the target it falls by deltaTime while
            // positive and can end just below zero, for example 0.01 minus 0.016 gives -0.006.
            if (rigidbody.velocity.magnitude <1f)
            {
                _targetTime += Time.deltaTime;
                _levelManager.OnShelf = true;
                Globals.IsSantaOnShelf = true;
            }
            
        }
        else
        {                       
           if(_targetTime>0)
               _targetTime -= Time.deltaTime;
            _levelManager.OnShelf = false;
            Globals.IsSantaOnShelf = false;
        }
	    
    }

    private IEnumerator EffectDisappear(ParticleSystem parsys, float delay)
    {
        yield return null;
    }


    //Bonus's
    private void PickupStar()
    {
        // The count is copied to the LevelManager so it holds the same total that Win later
        // receives.
        _starCount++;
        _levelManager.StarCount = _starCount;

        if (Globals.SoundM != null)
            Globals.SoundM.PlaySound(Globals.Sounds.StarPickup);
    }

    private void PickupMagnet()
    {
        // The magnet starts only while fewer than three stars have been picked up.
        if (_starCount < 3)
        {
            StartCoroutine(BonusMagnet());            
        }        
    }

    private void PickupClock()
    {
        StartCoroutine(BonusClock());     
    }

    private void PickupGlue()
    {
        // Tints the sprite under the object tagged Target as a visible sign that glue is active.
        tk2dSprite target=GameObject.FindGameObjectWithTag("Target").GetComponentInChildren<tk2dSprite>();
        target.color=new Color32(128,155,96,255);
        _targetGlue = true;
    }

    private void PickupControl()
    {
        StartCoroutine(BonusControl());
    }

    private void PickupScore(int score)
    {
        _levelManager.SendMessage("AddScore", score);
    }
    
    /// <summary>
    /// Takes one object tagged Star and untags it so a later magnet picks another. Each frame it
    /// moves the star a fraction deltaTime*MagnetPower of the way to the player until Unity reports
    /// it destroyed. At least one Star must exist, or reading its tag throws.
    /// </summary>
    private IEnumerator BonusMagnet()
    {
        GameObject star = GameObject.FindGameObjectWithTag("Star");
        star.tag = "Untagged";

        while (star != null)
        {
            star.transform.position = Vector3.Lerp(star.transform.position, this.transform.position,
                Time.deltaTime * Settings.MagnetPower);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator BonusClock()
    {
        // WaitForSeconds uses scaled time, so at 0.95 the slowdown lasts about 15 / 0.95 ≈ 15.8
        // real seconds before the scale goes back to 1.
        Time.timeScale = 0.95f;
        yield return new WaitForSeconds(15f);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Shows the MarkPivot child, waits half a second, then on the first later press pushes the
    /// body toward the tapped world point and ends. The force of 2000 times mass gives the same
    /// acceleration whatever the body's mass.
    /// </summary>
    private IEnumerator BonusControl()
    {
        GameObject markPivot = transform.Find("MarkPivot").gameObject;
        markPivot.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            if (Globals.MBL)
            {
                Vector3 jumpTarget = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                rigidbody.AddForce(
                    (new Vector3(jumpTarget.x, jumpTarget.y, transform.position.z) - transform.position).normalized *
                    2000f
                    *rigidbody.mass);

                markPivot.SetActive(false);
                if (Globals.SoundM != null)
                    Globals.SoundM.PlaySound(Globals.Sounds.BonusControlActivate);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }


    
}
