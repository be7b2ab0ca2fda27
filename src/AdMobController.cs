/*
 * Bridges game code to a singleton Android ad controller. Start registers three named event
 * callbacks, keeps this object across scene loads and publishes it in Globals.AdMobC. The public
 * methods forward banner and interstitial requests with one ad unit id, and ShowAdMob and
 * HideAdMob keep Globals.AdMobShowed in step with the banner. OnDestroy removes the same three
 * callbacks.
 */
using UnityEngine;

public class AdMobController : MonoBehaviour {
	private const string MY_AD_UNIT_ID = "YOUR_ADMOB_AD_UNIT_ID";

	void Start() {
		if (!Globals.EnableAdMob){
			Destroy(gameObject);
		}
		Singletone<AndroidAdMobController>.instance.addEventListener("on_receive_ad", OnReceiveAd);
		Singletone<AndroidAdMobController>.instance.addEventListener("on_failed_to_receive_ad", OnFailedToReceiveAd);
		Singletone<AndroidAdMobController>.instance.addEventListener("on_dismiss_screen", OnDismissScreen);
		DontDestroyOnLoad(this);
		Globals.AdMobC = this;
	 } 
	
	/// <summary>
	/// StartAdMobTop and StartAdMobBottom differ only in the integer placement value passed along
	/// with the unit id.
	/// </summary>
	public void StartAdMobTop(){
		Singletone<AndroidAdMobController>.instance.StartAdMob(MY_AD_UNIT_ID, 48);
	} 
	public void StartAdMobBottom(){
		Singletone<AndroidAdMobController>.instance.StartAdMob(MY_AD_UNIT_ID, 85);
	}
	
	public void HideAdMob(){
		Singletone<AndroidAdMobController>.instance.HideAd();
		Globals.AdMobShowed = false;
		Debug.Log("C#   Hide adMob");
	} 
	
	public void ShowAdMob(){
		Singletone<AndroidAdMobController>.instance.ShowAd();
		Globals.AdMobShowed = true;
		Debug.Log("C#   Show adMob");
	} 

	public void RefreshAdMob(){
		Singletone<AndroidAdMobController>.instance.Refresh();
	} 
	
	public void StartInterstitialAdMob(){
	    Singletone<AndroidAdMobController>.instance.StartInterstitialAd(MY_AD_UNIT_ID);
	}
	
	public void LoadInterstitialAdMob(){
	}
	
	/// <summary>
	/// Each received-ad event asks the controller to show the interstitial.
	/// </summary>
	private void OnReceiveAd() {
		Singletone<AndroidAdMobController>.instance.ShowInterstitialAd();
		Debug.Log("Ad is recived");
	}
	private void OnFailedToReceiveAd() {
		Debug.Log("Ad is failed");
	}
	private void OnDismissScreen() {
		Debug.Log("Ad screen has been dismissed");
	}
	

	void OnDestroy() {
		// Listeners are removed only while the singleton is not yet destroyed, because during
		// shutdown it may be gone before this object.
		if (!Singletone<AndroidAdMobController>.IsDestroyed) {
			Singletone<AndroidAdMobController>.instance.removeEventListener("on_receive_ad", OnReceiveAd);
			Singletone<AndroidAdMobController>.instance.removeEventListener("on_failed_to_receive_ad", OnFailedToReceiveAd);
			Singletone<AndroidAdMobController>.instance.removeEventListener("on_dismiss_screen", OnDismissScreen);
		}
	}
}
