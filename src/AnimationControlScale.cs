using UnityEngine;

/// <summary>
/// Copies the animated ScaleX, ScaleY, ScaleZ fields onto the sprite's scale each frame.
/// </summary>
public class AnimationControlScale : MonoBehaviour 
{
    public float ScaleX;
    public float ScaleY;
    public float ScaleZ;
	
	private tk2dSprite _sprite;
	
	// Use this for initialization
	void Start ()
	{
		_sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_sprite != null)
		{
            _sprite.scale = new Vector3(ScaleX,ScaleY,ScaleZ);
		}
	}
}
