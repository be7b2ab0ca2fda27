using UnityEngine;

/// <summary>
/// Copies the animated R, G, B, A fields onto the sprite every frame.
/// </summary>
public class AnimationControlColor : MonoBehaviour 
{
	public float R;
	public float G;
	public float B;
	public float A;
	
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
			_sprite.color = new Color(R,G,B,A);
		}
	}
}
