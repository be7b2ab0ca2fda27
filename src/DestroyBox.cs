using UnityEngine;

/// <summary>
/// Box that bursts on click: random sound, explode effect, possible bonus, 50 points, then fades
/// and is destroyed. It is also destroyed once past the side limits.
/// </summary>
public class DestroyBox : EntityClass 
{
	public enum ColliderType
	{
		BoxType,
		MeshType,
		SphereType,
	};

	// We need to get sprite
	protected tk2dSprite _sprite;
	// We need to determine the current collider type for destroy effect
	protected ColliderType _currentColliderType;
	protected Collider _currentCollider;
	// Some flags such as for effect turn on
	protected bool _onDestroy;
	// Timers
	protected float _timer;
	// Choose if object can react on global trigger
	public bool LocalTriggerReact;
	// Link to Level manager Script
	protected LevelManager _levelManager;

	protected float _border;
	// Destroy effect variables
	protected float _rateCoef = 8;
	protected float _destroyDelay = 0.35f;
	protected float _destroyDelayCoef = 1.5f; // to make sure that the object will not be visible to the user, delay will be more than main

	protected float _effectDepth = -5;

	// Use this for initialization
	void Start () 
	{
		TriggerReact = LocalTriggerReact;
		GetCurrentSprite();
		_levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
		GetCurrentCollider();

		// At aspect 1.777778 the limit is 35 units, at 4:3 it is 26.25, each widened by half the
		// mesh width.
		_border = Settings.Border16x9 * Camera.main.aspect / Settings.Aspect16x9;
		_border += base.GetComponentInChildren<MeshRenderer>().bounds.size.x / 2;


	}
	
	// Update is called once per frame
	void Update () 
	{
		DestroyEffect();
		if ((transform.position.x > _border) || (transform.position.x < -_border))
		{
			Destroy(gameObject);
		}
	}

	protected void GetCurrentSprite()
	{
		// Prefers an untagged sprite that is a direct child, then the object's own sprite.
		foreach (var item in GetComponentsInChildren<tk2dSprite>())
		{
			if (item.tag == "Untagged")
			{
				if (item.transform.parent == transform)
				{
					_sprite = item;
					break;
				}
			}
		}

		if (_sprite == null)
		{
			_sprite = GetComponent<tk2dSprite>();
		}

		if (_sprite == null)
		{
			Debug.LogError(name + " Sprite not finded");
		}
	}

	// detect what type of collider is current
	protected void GetCurrentCollider()
	{
		if (base.collider != null)
		{
			_currentCollider = base.collider;
		}
		else
		{
			_currentCollider = GetComponentInChildren<Collider>();
		}

		// With no match, _currentColliderType keeps its default, BoxType.
		if (_currentCollider != null)
		{
			if (_currentCollider.GetType().Equals(typeof(MeshCollider)))
			{
				_currentColliderType = ColliderType.MeshType;
			}
			else if (_currentCollider.GetType().Equals(typeof(BoxCollider)))
			{
				_currentColliderType = ColliderType.BoxType;
			}
			else if (_currentCollider.GetType().Equals(typeof(SphereCollider)))
			{
				_currentColliderType = ColliderType.SphereType;
			}
		}
	}
	
	// This func will make some visual effects when the object will desinegrate
	protected void DestroyEffect()
	{

		if (_onDestroy)
		{
			// Alpha falls linearly from 1 to 0 over _destroyDelay: 0.175 s after the click it is
			// 0.5.
			float value = Mathf.Clamp((_timer + _destroyDelay - Time.time) / _destroyDelay, 0.0f , 1.0f);		

			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, value);
		}
	}
	
	// Bonus generator function
	private void BonusGen()
	{
		// The counter is shared by all boxes: every 10th burst, or every 5th with DoubleBonus,
		// spawns one of Bonus[0..6], so Bonus needs seven entries.
		Globals.BonusCounter++;

		int maxBonusCounterValue = Settings.BonusSpan;
		if (Settings.DoubleBonus) 
			maxBonusCounterValue/=2;
		if (Globals.BonusCounter >= maxBonusCounterValue)
		{
			Globals.BonusCounter = 0;
			int index = Random.Range(0, 7);
			if (_levelManager == null)
			{
				_levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
			}
			Instantiate(_levelManager.Bonus[index], transform.position, Quaternion.identity);
		}

	}

	// if user touch the object, it will call trigger
	public override void Click()
	{
		if (Globals.DisableGamePlay || !this.enabled || Globals.IsSantaOnShelf)
		{
			return;
		}

		base.Click();

		// play sound if sound manager is finded
		if (Globals.SoundM != null)
		{
			// The integer max is excluded, so 1 to 7 covers the seven sounds.
			int index = Random.Range(1, 8);
			switch (index)
			{
				case 1: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick1); break;
				case 2: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick2); break;
				case 3: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick3); break;
				case 4: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick4); break;
				case 5: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick5); break;
				case 6: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick6); break;
				case 7: Globals.SoundM.PlaySound(Globals.Sounds.BoxClick7); break;
			}
		}
		else
		{
			Debug.Log("Sounds not finded");
		}

		if (_currentColliderType.Equals(ColliderType.BoxType))
		{
			// instantiate explode effect
			GameObject explodeEffect = (GameObject)Instantiate(Explode, new Vector3(transform.position.x, transform.position.y, _effectDepth), transform.localRotation);		
			var ps = explodeEffect.GetComponent<ParticleSystem>();

			// The collider found by GetCurrentCollider, which may sit on a child; another kind of
			// collider left at BoxType keeps the effect prefab's own scale and rate.
			var box = _currentCollider as BoxCollider;
			if (box != null)
			{
				Vector3 scale = box.size;
				// Effect scale and emission follow the collider size: a 2 by 3 box emits 48 per
				// second.
				explodeEffect.transform.localScale = scale;
				ps.emissionRate = scale.x * scale.y * _rateCoef;
			}

			// disable object collider, that won't be triggered twice
			_currentCollider.enabled = false;
		}
		
		// These collider types keep the effect prefab's own scale and rate.
		if (_currentColliderType.Equals(ColliderType.MeshType) || _currentColliderType.Equals(ColliderType.SphereType))
		{
			// instantiate explode effect
			Instantiate(Explode, new Vector3(transform.position.x, transform.position.y, _effectDepth), transform.localRotation);		
			
			// disable object collider, that won't be triggered twice
			_currentCollider.enabled = false;
		}

		// generate bonus
		BonusGen();
		LevelManager.Instance.AddScore(Settings.BoxDestroyScore);

		// Removal waits 0.525 s, past the 0.35 s fade.
		_onDestroy = true;
		_timer = Time.time;

		// destroy all at the end
		Destroy(gameObject, _destroyDelay * _destroyDelayCoef);
	}
}
