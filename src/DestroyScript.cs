using UnityEngine;

/// <summary>
/// Destroys its object LifeTime seconds after Start, so set LifeTime before Start runs.
/// </summary>
public class DestroyScript : MonoBehaviour 
{
	public float LifeTime = 1.0f;
	// Use this for initialization
	void Start () 
	{
		Destroy(gameObject, LifeTime);
	}
}
