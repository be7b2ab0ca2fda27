/*
 * Runs a box that stays locked until every other collected physics object but one is gone. Start
 * gathers all objects tagged PhysObj. Update waits for Globals.ClickEvent and a count of one
 * surviving object, then hides BlockSprite, spawns UnfreezeFX and unlocks Click, which runs the
 * base click and destroys the box.
 */
using UnityEngine;

public class LastBox : DestroyBox
{
	
	public tk2dSprite BlockSprite;
	public GameObject UnfreezeFX;
	private bool _clickable;
	
	void Start()
	{
		_sprite = GetComponentInChildren<tk2dSprite>();
		if(_sprite == null)
		{
			_sprite = GetComponent<tk2dSprite>();
		}
		if(_sprite == null)
		{
			Debug.LogError(name + " Sprite not finded");
		}
		
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("PhysObj")) {
			_sceneObjects.Add(obj);
		}

		GetCurrentSprite();
		GetCurrentCollider();
	}
	
	void Update()
	{
		#region Destroy stuff
		
		DestroyEffect();
		
		#endregion
		
		// CountObjects skips entries whose objects have been destroyed, because Unity's null
		// comparison treats them as null. The unlock happens once, since _clickable stays true
		// afterwards.
		if(!_clickable && Globals.ClickEvent && CountObjects() == 1)
		{
			BlockSprite.renderer.enabled = false;
			_clickable=true;
			Instantiate(UnfreezeFX, transform.position, Quaternion.identity);
		}
		
	}
	
	public override void Click()
	{
		if(!_clickable)	return;
		
		base.Click();
		
		Destroy(gameObject);
		
	}
	
	private System.Collections.Generic.List<GameObject> _sceneObjects = new System.Collections.Generic.List<GameObject>();
	
	private int CountObjects()
	{
		int count = 0;
		foreach(GameObject obj in _sceneObjects)
		{
			if(obj!=null)
			{
				count++;
			}
		}
		return count;
	}
}
