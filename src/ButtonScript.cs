/*
 * Button handler: a click gives immediate feedback (press animation, sound, touch effect) and
 * then, after a short delay, sends the configured Message to Target.
 */
using UnityEngine;
using System.Collections;

public class ButtonScript : MonoBehaviour {

	// This script give interface for add button events and TouchFX to button
	
	// =======================  variables  =======================
	
	private const float Delay = 0.1f;
	public bool ClickSfx = true;
	public Globals.Sounds Clip = Globals.Sounds.Click;
	public string Message;
	public string Val;
	public GameObject Target;
	public GameObject TouchFX;
	public Animation PressAnim;
	private float _effectDepth = -47f;
	public bool SendObject;
	private bool _inProcess;
	
	// =======================  events  =======================
	
	void Click() {
		if (PressAnim != null){
			PressAnim.Play();
		}
		
		if (ClickSfx && Globals.SoundM != null){
			Globals.SoundM.PlaySound(Clip);
		}
		
		if (TouchFX != null){
			// The effect is placed at the last pick point at a fixed depth, not at the button's
			// own position.
			Instantiate(TouchFX, new Vector3(Globals.PickPoint.x, Globals.PickPoint.y, _effectDepth), Quaternion.identity);
		}
		
		// _inProcess blocks further sends until the delayed message goes out; clicks in between
		// still play their feedback.
		if (!_inProcess && Target != null){
			_inProcess = true;
			StartCoroutine(ClickAction(Delay));
		}
	}
	
	IEnumerator ClickAction(float delay){
		yield return new WaitForSeconds(delay);
		_inProcess = false;
		// With SendObject set the target receives Message twice: first with this button's
		// GameObject, then a frame later with Val or with no argument.
		if (SendObject){
			Target.SendMessage(Message, gameObject, SendMessageOptions.DontRequireReceiver);
			yield return null;
		}
		if (!string.IsNullOrEmpty(Val)){
			Target.SendMessage(Message, Val, SendMessageOptions.DontRequireReceiver);
		} else {
			Target.SendMessage(Message, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
}
