/*
 * A window whose enabled state is mirrored in Globals.NeedStarsOpened, offering a Facebook friend
 * request, a star purchase paid in Tapjoy points, or closing itself; the credits button is hidden
 * unless the Android market is TapJoy.
 */
using UnityEngine;
using Assets.MyResources.Scripts;

public class NeedStarsWindow : MonoBehaviour {
	public GameObject ForCreditsButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void AskFriends()
	{
		if (Globals.FacebookC != null)
		{
			FacebookLogic.Instance.CallAppRequestAsFriendSelector();
		}
	}

	private void Unlock()
	{

	}

	private void ForCredits()
	{
		StoreScript.Get().StoreLot = StoreScript.StoreLotType.star;
		TapjoyPlugin.SpendTapPoints(Settings.TapPriceStar);
	}

	private void Close()
	{
        gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Globals.NeedStarsOpened = true;
		// Hidden only when the field is assigned, and nothing here shows it again.
		if (Globals.AndroidMarket != Globals.AndroidMarketType.TapJoy)
		{
			if (ForCreditsButton != null)
			{
				ForCreditsButton.SetActive(false);
			}
		}
	}

	void OnDisable()
	{
		Globals.NeedStarsOpened = false;
	}
}
