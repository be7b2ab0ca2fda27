/*
 * On start, initializes Facebook through FacebookLogic and hands it this scene's request slider.
 */
using UnityEngine;

public class RequestFBChech : MonoBehaviour {
	public RequestSliderItems requestSliderItems;

	// Use this for initialization
	void Start () {
		FacebookLogic.Instance.InitFB();
		FacebookLogic.Instance.requestSliderItems = requestSliderItems;
	}
}
