/*
 * Loads the MainMenu scene from a coroutine that first waits 0.2 seconds of scaled time after
 * Start.
 */
using System.Collections;
using UnityEngine;

public class PreloaderScript : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
        StartCoroutine(StartGame());
	}

    private IEnumerator StartGame()
    {
        yield return new WaitForSeconds(0.2f);
        Application.LoadLevel("MainMenu");
    }
}
