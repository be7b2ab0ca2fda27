/*
 * Keeps one analytics session object alive across scenes, registers itself in Globals.FlurryC,
 * ends the session on quit and logs named events each carrying a single parameter.
 */
using UnityEngine;
using System.Collections;

public class FlurryController : MonoBehaviour {

    NerdFlurry mNerdFlurry;
    string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
    
	// Use this for initialization
	void Start () {
        Globals.FlurryC = this;
        mNerdFlurry = new NerdFlurry();
        StartCoroutine(StartSession());
        DontDestroyOnLoad(gameObject);
	}

    IEnumerator StartSession()
    {
        yield return new WaitForSeconds(1);
    }

    void OnApplicationQuit()
    {
        mNerdFlurry.EndSession();
    }

    /// <summary>
    /// Each event carries exactly one key and value; the true flag passed to LogEvent is fixed for
    /// every call.
    /// </summary>
    public void SendEvent(string eventId, string paramId, string paramInfo) {

        System.Collections.Generic.Dictionary<string, string> parms = new System.Collections.Generic.Dictionary<string, string>();
        parms.Add(paramId, paramInfo);
        mNerdFlurry.LogEvent(eventId, parms, true);
    }
}
