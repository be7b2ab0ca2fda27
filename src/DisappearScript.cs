/*
 * Spins its object without stopping once RotationSpeed is nonzero: Update starts RotateEffect a
 * single time, and that coroutine turns the transform by RotationSpeed times the frame time on
 * every frame.
 */
using UnityEngine;
using System.Collections;

public class DisappearScript : MonoBehaviour
{
    public Vector3 RotationSpeed;
    private ParticleSystem _particleSystem;
    private float _timer;
    private float _emmisionRate;
    private bool _rotated;

    private void Start()
    {
    }

    private void Update()
    {
        if (!_rotated && RotationSpeed.magnitude != 0)
        {
            StartCoroutine(RotateEffect());
        }
    }

    private void DestroyEffect()
    {
        Destroy(gameObject);
    }

    private IEnumerator RotateEffect()
    {
        // Set before the loop so that Update's check fails on later frames and no second rotating
        // coroutine is started.
        _rotated = true;
        while (_rotated)
        {
            transform.Rotate(RotationSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
}
