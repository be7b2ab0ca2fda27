/*
 * Pickup that, when clicked during gameplay, sends the player a pickup message for its type, plays
 * a matching sound, shows a prepared effect just below its position and destroys itself. The
 * effect is created inactive in Start as a separate object, so it stays in the scene after the
 * pickup is destroyed.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {

	public BonusScript.BonusType CurrentBonusType;
	public GameObject Effect;

	private GameObject _player;
	private GameObject _effect;


	void Start () {
		// If the tagged Player object has no PlayerScript, its parent is used as the message
		// target instead.
		_player = GameObject.FindGameObjectWithTag("Player");
		if (_player.GetComponent<PlayerScript>() == null){
			_player = _player.transform.parent.gameObject;
		}
		_effect = (GameObject)Instantiate(Effect, Vector3.zero, Quaternion.identity);
		_effect.SetActive(false);
	}


	void Click() {
		if (Globals.DisableGamePlay){
			return;
		}
		switch (CurrentBonusType)
		{
			case BonusType.Magnet:
				// DontRequireReceiver lets the pickup go on silently if the player has no matching
				// handler.
				_player.SendMessage("PickupMagnet", SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusMagnet);
				}
				break;
			
			case BonusType.Glue:
				_player.SendMessage("PickupGlue", SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusGlue);
				}
				break;
			
			case BonusType.Control:
				_player.SendMessage("PickupControl", SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusControl);
				}
				break;
			
			case BonusType.Clock:
				_player.SendMessage("PickupClock", SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusTime);
				}
				break;
			
			case BonusType.Score100:
				// Score bonuses share one message and sound and differ only in the amount passed:
				// 100, 200 or 500.
				_player.SendMessage("PickupScore", 100, SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusScore);
				}
				break;
			
			case BonusType.Score200:
				_player.SendMessage("PickupScore", 200, SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusScore);
				}
				break;
			
			case BonusType.Score500:
				_player.SendMessage("PickupScore", 500, SendMessageOptions.DontRequireReceiver);
				if (Globals.SoundM != null){
					Globals.SoundM.PlaySound(Globals.Sounds.BonusScore);
				}
				break;
		}
		// The effect is moved half a unit lower and turned -90 degrees about x before Destroy, so
		// it appears where the bonus was.
		_effect.transform.position = transform.position - new Vector3(0,0.5f,0);
		_effect.transform.rotation = Quaternion.Euler(new Vector3(-90,0,0));
		_effect.SetActive(true);
		Destroy(gameObject);
	}


	public enum BonusType {
		Magnet = 0,
		Glue = 1,
		Clock = 2,
		Control = 3,
		Score100 = 4,
		Score200 = 5,
		Score500 = 6
	}

}
