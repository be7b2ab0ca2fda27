using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//The script that describes the behavior of the conveyor
public class ConveyorScript : EntityClass {
	//Consts that define volume of sfx
	const float _backVolume = 0.2f;
	const float _workVolume = 1f;

	//Defines if conveyor starts from the left side
	public bool InitDirLeft;

	//Flag that indicates if the conveyor is initialized
	bool _init = false;
	//Flag that indicates if the conveyor started moving any object
	bool _conveyorWork = false;

	//Speed that defines the conveyor moving speed
	float _conveyorSpeed = 2f;
	//Direction of the conveyor moving: 1 - from left to right, -1 - from right to left
	float _conveyorDirection = 1;

	//Left button  on the conveyor
	tk2dSprite _buttonLeft;
	//Right button on the conveyor
	tk2dSprite _buttonRight;

	//Flag that defines if starting sfx is playing. Works for only limited time
	bool _sfxStartPlaying = false;
	//The delay for the starting sfx
	float _sfxStartDelay = 0.75f;

	//The list of objects that are moving over the conveyor
	List<Transform> _onConveyor = new List<Transform>();

	//Start method which is called before the first frame update
	void Start() {
		StartCoroutine(Init());
	}

	//Initialize start variables
	IEnumerator Init() {
		// Requires children named exactly "ButtonLeft" and "ButtonRight" carrying tk2dSprite
		// components.
		_buttonLeft = transform.FindChild("ButtonLeft").GetComponent<tk2dSprite>();
		_buttonRight = transform.FindChild("ButtonRight").GetComponent<tk2dSprite>();

		if(InitDirLeft) {
			//Changing of the moving direction
			_conveyorDirection = -1;
		}


		//Setting of the right sprites for the conveyor's buttons according to the direction
		SetButtonsSprites();

		//Wait when the sound manager will be initialized
		while(!_init) {
			// Polls once per frame until the sound manager exists, then ends the coroutine.
			if(Globals.SoundM != null) {
				_init = true;

				//Setting of the sound volume
				audio.volume = Settings.SfxVolume;
				AudioClip clipBack = Globals.SoundsLib[Globals.Sounds.ConveyorBack];
				//Setting of the looping to true
				audio.loop = true;
				//Setting of the corresponding sfx for the conveyor in case it non moving
				if(clipBack != null) {
					audio.clip = clipBack;
					audio.volume = _backVolume;

					if(!Settings.SfxMute) {
						audio.Play();
					}
				}

				break;
			} else {
				yield return new WaitForEndOfFrame();
			}
		}
	}

	void SetButtonsSprites() {
		// The button on the side the belt moves towards shows the plain sprite and the other shows
		// the red one.
		if(_conveyorDirection == -1) {
			_buttonLeft.SetSprite("ConveyorButtonLeft");
			_buttonRight.SetSprite("ConveyorButtonRightRed");
		} else {
			_buttonLeft.SetSprite("ConveyorButtonLeftRed");
			_buttonRight.SetSprite("ConveyorButtonRight");
		}
	}


	//FixedUpdate method which is called every physics step and calculate the logic regarding the physics behaviour
	void FixedUpdate() {
		//Define the correct conveyor background sfx
		if(Settings.SfxMute) {
			if(audio.isPlaying) {
				audio.Stop();
			}
		} else {
			// Restarts the hum after unmuting, but only once Init has found the sound manager.
			if(!audio.isPlaying &&
			   Globals.SoundM != null && _init) {
				audio.clip = Globals.SoundsLib[Globals.Sounds.ConveyorBack];
				audio.volume = _backVolume;

				audio.Play();
			}
		}


		// Recomputed every step from the current list, so the idle hum returns as soon as nothing
		// is carried.
		_conveyorWork = false;


		//Work with all objects that just now standing over the conveyor
		foreach(var t in _onConveyor) {
			// Skips the conveyor's own transform so it never tries to move itself.
			if(t.Equals(transform) || t == null)
				continue;

			if(t.rigidbody != null) {
				//Moving of simple objects

				//Define the correct conveyor main sfx
				if(!_sfxStartPlaying &&
				   !Settings.SfxMute) {
					//Start of the coroutine which wait before the sfx is playing
					StartCoroutine(ConveyorStartSfx());
					audio.clip = Globals.SoundsLib[Globals.Sounds.ConveyorStart];
					audio.volume = _workVolume;

					if(!audio.isPlaying) {
						audio.Play();
					}
				}

				// With speed 2 and a fixed step of 0.02 s, the object is shifted 0.04 units per
				// physics step in the current direction.
				_conveyorWork = true;

				//Calling of the translate method which makes the physical movement Rigidbody object
				TranslatePhysObject(t.rigidbody,
				                    new Vector3(t.transform.localPosition.x + _conveyorSpeed * Time.deltaTime * _conveyorDirection,
				            t.transform.localPosition.y,
				            t.transform.localPosition.z));


			} else if (t.parent != null && t.parent.rigidbody != null) {
				//Moving of the objects that are part of some rigid children

				//Define the correct conveyor main sfx
				if(!_sfxStartPlaying &&
				   !Settings.SfxMute) {
					//Start of the coroutine which wait before the sfx is playing
					StartCoroutine(ConveyorStartSfx());
					audio.clip = Globals.SoundsLib[Globals.Sounds.ConveyorStart];
					audio.volume = _workVolume;

					if(!audio.isPlaying) {
						audio.Play();
					}
				}


				_conveyorWork = true;

				//Calling of the translate method which makes the physical movement Rigidbody object
				TranslatePhysObject(t.parent.rigidbody,
				                    new Vector3(t.parent.localPosition.x + _conveyorSpeed * Time.deltaTime * _conveyorDirection,
				            t.parent.localPosition.y,
				            t.parent.localPosition.z));
			}
		}

		//Define the correct conveyor main sfx
		if(!_conveyorWork &&
		   Globals.SoundM != null &&
		   !Settings.SfxMute) {
			audio.clip = Globals.SoundsLib[Globals.Sounds.ConveyorBack];
			audio.volume = _backVolume;

			if(!audio.isPlaying) {
				audio.Play();
			}
		}
	}

	//Coroutine that waits some delay before the starting sfx is playing
	IEnumerator ConveyorStartSfx() {
		// While this flag is set, carried objects do not reassign the start clip, so it is set at
		// most once per 0.75 s.
		_sfxStartPlaying = true;
		yield return new WaitForSeconds(_sfxStartDelay);
		_sfxStartPlaying = false;
	}

	//Method which makes the physical moving of the transferred Rigidbody object
	void TranslatePhysObject(Rigidbody body, Vector3 targetPosition) {
		body.MovePosition(targetPosition);
	}


	//OnCollisionEnter method which is called when any collision is founded for this object
	void OnCollisionEnter(Collision collision) {
		//Iteration by the all contact points of the current collision
		foreach (var contact in collision.contacts) {
			//Calling of the method which add the object to the list of colliders that are moving by the conveyor
			AddToConveyor(contact.otherCollider.transform);
		}
	}

	//OnCollisionExit method which is called when any collision of this object ends
	void OnCollisionExit(Collision collision) {
		// An ended collision carries no contact points, so the other collider is read from the
		// collision itself. It can be gone by the time the contact ends, so then it is skipped.
		if(collision.collider != null) {
			//Calling of the method which remove the object from the list of colliders that are moving by the conveyor
			RemoveFromConveyor(collision.collider.transform);
		}
	}

	//Method which add the object to the list of colliders that are moving by the conveyor
	void AddToConveyor(Transform obj) {
		// One collision reports many contact points with the same transform, so this guard keeps
		// each object in the list only once.
		if(!_onConveyor.Contains(obj)) {
			_onConveyor.Add(obj);
		}
	}

	//Method which remove the object from the list of colliders that are moving by the conveyor
	void RemoveFromConveyor(Transform obj) {
		if(_onConveyor.Contains(obj)) {
			_onConveyor.Remove(obj);
		}

	}

	//Method which is called by the buttons of conveyor and change the moving direction
	void ChangeDirection() {
		// Presses are ignored while gameplay is disabled, with no sound and no sprite change.
		if(Globals.DisableGamePlay) {
			return;
		}

		// Toggles between 1 and -1.
		_conveyorDirection *= -1;

		//Play sfx of the buttons
		if(Globals.SoundM != null) {
			Globals.SoundM.PlaySound(Globals.Sounds.ConveyorButton);
		}

		//Change of the sprites of the buttons
		SetButtonsSprites();
	}
}
