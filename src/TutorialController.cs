/*
 * Starts one tutorial coroutine chosen by TutorId, and an ID with no matching case starts none.
 * Each coroutine checks once per frame, after rendering, until FirstBox compares equal to null,
 * which happens once Unity destroys that object. It then shows or hides TextPart1 and TextPart2.
 * Tutorials 1 and 2 also wait Settings.WinTime afterwards and then hide HelpHolder.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour {

	public Transform TextPart1;
	public Transform TextPart2;
	public Transform FirstBox;
	public Transform HelpHolder;

	public int TutorId = 1;
	// Use this for initialization
	void Start () {
		 
		switch(TutorId){
		case 1:
			StartCoroutine (Tutorial_1 ());
			break;
		case 2:
			StartCoroutine (Tutorial_2 ());
			break;
		case 3:
			StartCoroutine(Tutorial_3());
			break;
		case 8:
			StartCoroutine(Tutorial_8());
			break;
		case 11:
			StartCoroutine(Tutorial_11());
			break;
		case 14:
			StartCoroutine(Tutorial_14());
			break;
		
		case 15:
			StartCoroutine(Tutorial_15());
			break;

		}
	}
	/// <summary>
	/// Once the box is gone, the help is moved down and switched to the second text. PickupStar is
	/// then sent to the Player three times, each message one frame apart.
	/// </summary>
	IEnumerator Tutorial_1(){

		bool completed = false;
		while (!completed) {


			if(FirstBox == null){
				HelpHolder.localPosition = new Vector3(0,-5,0);
				TextPart1.gameObject.SetActive(false);
				TextPart2.renderer.enabled = true;
				completed = true;
				GameObject.FindGameObjectWithTag("Player").SendMessage("PickupStar");
			}
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
        GameObject.FindGameObjectWithTag("Player").SendMessage("PickupStar");
		yield return new WaitForEndOfFrame();
		GameObject.FindGameObjectWithTag("Player").SendMessage("PickupStar");
		yield return new WaitForSeconds(Settings.WinTime);
		HelpHolder.gameObject.SetActive(false);
	}
	IEnumerator Tutorial_2(){
		
		bool completed = false;
		// The current hint count is captured so that a later drop in it, from using a hint, moves
		// the tutorial on.
		int startHints = Settings.HintsCount;
		while (!completed) {
			
			// While the first text is still showing, a used hint hides it and turns on DestroyBox
			// so the box can now be destroyed.
			if(startHints > Settings.HintsCount  && TextPart1.gameObject.activeSelf)
			{
				TextPart1.gameObject.SetActive(false);
				FirstBox.gameObject.GetComponent<DestroyBox>().enabled = true;
				Debug.Log("hints start: " + startHints + "  count: " + Settings.HintsCount );
			}
			// The second text only appears after the first is hidden. Hiding the second text once
			// the box is destroyed ends the loop.
			if(!TextPart1.gameObject.activeSelf && !TextPart2.gameObject.activeSelf){
				TextPart2.gameObject.SetActive(true);
				Debug.Log("step 2");
			}
			if(FirstBox == null){
				if(TextPart2.gameObject.activeSelf)
				{
					completed = true;
					TextPart2.gameObject.SetActive(false);
					Debug.Log("step 3");
				}
			}
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(Settings.WinTime);
		HelpHolder.gameObject.SetActive(false);
	}
	IEnumerator Tutorial_11(){
		bool completed = false;
		while (!completed) {
			if(FirstBox == null){
				TextPart1.gameObject.SetActive(false);
			}
			// Completion also needs TextPart2 to start inactive. If it is already active, the loop
			// keeps polling.
			if(!TextPart1.gameObject.activeSelf && !TextPart2.gameObject.activeSelf)
			{
				TextPart2.gameObject.SetActive(true);
				completed = true;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator Tutorial_14(){
		bool completed = false;
		while (!completed) {
			if(FirstBox == null){
				TextPart1.gameObject.SetActive(false);
				TextPart2.gameObject.SetActive(true);
				completed = true;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Tutorial_3(){
		bool completed = false;
		while (!completed) {
			if(FirstBox == null){
				TextPart2.gameObject.SetActive(false);
				completed = true;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator Tutorial_8(){
		bool completed = false;
		while (!completed) {
			if(FirstBox == null){
				TextPart1.gameObject.SetActive(false);
				completed = true;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Tutorial_15(){
		bool completed = false;
		while (!completed) {
			if(FirstBox == null){
				TextPart2.gameObject.SetActive(false);
				completed = true;
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
