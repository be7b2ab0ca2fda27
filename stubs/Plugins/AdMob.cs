// Stand-in for the Android AdMob plug-in (Singletone<T>, AndroidAdMobController): a plain stand-in
// with no ad to serve; it records and prints each call and never fires an event.
using System.Collections.Generic;
using UnityEngine;

public class Singletone<T> where T : new()
{
    static T _instance;
    public static bool IsDestroyed;
    public static T instance { get { if (_instance == null) _instance = new T(); return _instance; } }
}

public class AndroidAdMobController
{
    /// <summary>Host/tests: every call made, in order.</summary>
    public List<string> Calls = new List<string>();

    void Record(string call) { Calls.Add(call); Debug.Log("AdMob: " + call); }

    public void addEventListener(string eventName, System.Action handler) { Record("addEventListener " + eventName); }
    public void removeEventListener(string eventName, System.Action handler) { Record("removeEventListener " + eventName); }
    public void StartAdMob(string unitId, int gravity) { Record("StartAdMob " + unitId + " gravity " + gravity); }
    public void ShowAd() { Record("ShowAd"); }
    public void HideAd() { Record("HideAd"); }
    public void Refresh() { Record("Refresh"); }
    public void StartInterstitialAd(string unitId) { Record("StartInterstitialAd " + unitId); }
    public void ShowInterstitialAd() { Record("ShowInterstitialAd"); }
}
