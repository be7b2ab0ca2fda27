/*
 * Scales each snow particle cap by the current frame rate relative to 60 fps, then disables itself
 * after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnowController : MonoBehaviour {
    public ParticleSystem[] Snow;
    private int _targetFps = 60;
    private float _disableTime = 5;
    private List<int> _baseMaxParticles = new List<int>();

    // Use this for initialization
	void Start () {
		// Base caps are recorded once, so each frame scales from the original value.
		for (int i = 0; i < Snow.Length; i++)
            _baseMaxParticles.Add(Snow[i].maxParticles);
        StartCoroutine(DisableController());
	}

	// Update is called once per frame
	void Update () {
        float fps = 1.0f / Time.deltaTime;
        // At 30 fps this gives 0.5, so a cap of 200 becomes 100.
        float koef = fps / _targetFps;
        for (int i = 0; i < Snow.Length; i++)
        {
            Snow[i].maxParticles = (int)(_baseMaxParticles[i] * koef);
        }
	}

    IEnumerator DisableController()
    {
        yield return new WaitForSeconds(_disableTime);
        this.enabled = false;
    }
}
