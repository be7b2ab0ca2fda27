/*
 * Hangs a physics object from a balloon, keeps them drifting together, and pops the balloon on
 * Click. Start saves the object's offset and drag values, turns off its gravity, raises its drag,
 * tints a hidden burst effect to the balloon colour and parents the object under the balloon's
 * first child. FixedUpdate then draws the rope and pulls balloon and object toward each other
 * along x. With no object, the balloon just rises until it is destroyed. Click shows the burst,
 * plays a sound, restores the object's saved physics, adds score and destroys the balloon.
 */
using UnityEngine;

public class BaloonScript : MonoBehaviour 
{
	public enum BaloonColors
	{
		Red,
		Green,
		Blue,
		Violet,
		DBlue,
		Yellow,
		Pink
	}
	
	private const float _ropeDepth = 10f;
	private const float _baloonSpeed = 10f;
	private const float _connectedAngularDrag = 100f;
	private const float _connectedDrag = 2f;
	private const float _fxPosCorrection = 2.4f;
	private const float _animSpeed = 0.1f;
	
	public GameObject ConnectedObject;
	public GameObject BaloonBlowFx;
	public BaloonColors BaloonColor;
	
	private Vector3 _startPos;
	private Vector3 _connectedObjStartPos;
	private LineRenderer _lineRenderer;
	private float _startAngularDrag;
	private float _startDrag;
	private tk2dSprite _sprite;
	private GameObject _blowFx;
	
	// Use this for initialization
	void Start () 
	{		
		// Returning here leaves the line renderer, sprite and burst effect unset, so FixedUpdate
		// takes its float-away branch and Click's null checks skip the effect and the object.
		if(ConnectedObject == null)
		{
			return;
		}
		
		_startPos = transform.localPosition;
		// This world-space offset is captured before the object is reparented at the end of Start.
		_connectedObjStartPos = (ConnectedObject.transform.position - transform.position);
		
		_lineRenderer = GetComponentInChildren<LineRenderer>();
		
		ConnectedObject.rigidbody.useGravity = false;
		
		// These values are saved so Click can put them back once the object falls free.
		_startAngularDrag = ConnectedObject.rigidbody.angularDrag;
		_startDrag = ConnectedObject.rigidbody.drag;
		
		ConnectedObject.rigidbody.angularDrag = _connectedAngularDrag;
		ConnectedObject.rigidbody.drag = _connectedDrag;
		
		Animation anim = transform.GetChild(0).gameObject.GetComponent<Animation>();
		anim[anim.clip.name].speed = 0.01f;
		
		// The rope's first point never moves after this, while FixedUpdate moves the second point
		// every step.
		_lineRenderer.SetPosition(0, new Vector3(0,0,_ropeDepth));
		
		_sprite = transform.GetChild(0).GetComponentInChildren<tk2dSprite>();
		
		_blowFx = (GameObject)Instantiate(BaloonBlowFx,Vector3.zero,Quaternion.identity);
		
		ParticleAnimator partAn = _blowFx.GetComponent<ParticleAnimator>();
		
		// These five stops become the burst's particle colour animation. Only the first, second
		// and fourth differ by balloon colour, and the third and fifth are the same in every case.
		Color[] colors = new Color[5];
		
		switch(BaloonColor)
		{
		case BaloonColors.Blue:
		{
			_sprite.SetSprite("BaloonBlue");
			
			colors[0] = new Color32(75,108,146,10);
			colors[1] = new Color32(0,93,124,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(0,93,124,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.DBlue:
		{
			_sprite.SetSprite("BaloonDBlue");
			
			colors[0] = new Color32(0,122,255,10);
			colors[1] = new Color32(0,67,199,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(0,67,199,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.Green:
		{
			_sprite.SetSprite("BaloonGreen");
			
			colors[0] = new Color32(75,205,146,10);
			colors[1] = new Color32(0,219,124,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(36,188,107,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.Pink:
		{
			_sprite.SetSprite("BaloonPink");
			
			colors[0] = new Color32(255,0,195,10);
			colors[1] = new Color32(188,0,199,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(188,0,199,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.Red:
		{
			_sprite.SetSprite("BaloonRed");
			
			colors[0] = new Color32(255,0,15,10);
			colors[1] = new Color32(255,0,15,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(255,0,15,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.Violet:
		{
			_sprite.SetSprite("BaloonViolet");
			
			colors[0] = new Color32(175,3,203,10);
			colors[1] = new Color32(150,0,229,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(150,0,229,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		case BaloonColors.Yellow:
		{
			_sprite.SetSprite("BaloonYellow");
			
			colors[0] = new Color32(200,203,3,10);
			colors[1] = new Color32(207,229,0,150);
			colors[2] = new Color32(75,75,75,200);
			colors[3] = new Color32(230,255,0,150);
			colors[4] = new Color32(90,90,90,10);
			
			break;
		}
		}
		
		partAn.colorAnimation = colors;
		
		// The effect stays hidden until Click moves it to the balloon and activates it.
		_blowFx.SetActive(false);
		
		ConnectedObject.transform.parent = transform.GetChild(0);
	}
	
	void FixedUpdate () 
	{		
		if(ConnectedObject != null)
		{
			// The rope's end follows the object's current offset from the balloon, at the same
			// depth as the first point.
			Vector3 pos = ConnectedObject.transform.position - transform.position;
			_lineRenderer.SetPosition(1,new Vector3(pos.x,pos.y,_ropeDepth));
			
			// The object's y and z are reset every step to the starting offset, so only x is left
			// to drift.
			ConnectedObject.transform.localPosition = new Vector3(ConnectedObject.transform.localPosition.x,_connectedObjStartPos.y,_connectedObjStartPos.z);
			
			// Time.deltaTime in FixedUpdate is the fixed step, so with a 0.02 step the balloon
			// closes 20% of the x gap and the object 40%. For example, balloon x 0 and object x 10
			// become 2 and 10 + (2 - 10) * 0.4 = 6.8.
			transform.position = new Vector3(Mathf.Lerp(transform.position.x,ConnectedObject.transform.position.x,Time.deltaTime * _baloonSpeed),_startPos.y,_startPos.z);
			ConnectedObject.transform.position = new Vector3(Mathf.Lerp(ConnectedObject.transform.position.x,transform.position.x,Time.deltaTime * (_baloonSpeed * 2)),ConnectedObject.transform.position.y,ConnectedObject.transform.position.z);
		}
		else
		{
			// A free balloon rises 4 units per second and is removed once above y 30.
			transform.Translate(0,(4 *  Time.deltaTime),0);
			
			if(transform.position.y > 30)
			{
				Destroy(gameObject);
			}
		}
	}
	
	private void Click()
	{
		if(Globals.DisableGamePlay || Globals.IsSantaOnShelf)
		{
			return;
		}
		
		// With no connected object Start made no burst effect, so the pop shows none.
		if(_blowFx != null)
		{
			_blowFx.transform.position = new Vector3(transform.position.x,transform.position.y + _fxPosCorrection,transform.position.z);
			_blowFx.SetActive(true);
		}

		if(Globals.SoundM != null)
		{
			Globals.SoundM.PlaySound(Globals.Sounds.Baloon);
		}
		
		if(ConnectedObject != null)
		{
			// Unparenting, restoring the drag and re-enabling gravity lets the object drop on its
			// own, with its z reset to 0.
			ConnectedObject.transform.parent = null;
			
			ConnectedObject.rigidbody.angularDrag = _startAngularDrag;
			ConnectedObject.rigidbody.drag = _startDrag;
			ConnectedObject.rigidbody.useGravity = true;
			ConnectedObject.transform.position = new Vector3(ConnectedObject.transform.position.x,ConnectedObject.transform.position.y,0);
		}

        LevelManager.Instance.AddScore(Settings.BaloonDestroyScore);

		// Unity defers Destroy to the end of the frame, so the score call above has already run.
		Destroy(gameObject);
	}
}
