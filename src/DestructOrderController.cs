/*
 * Each frame, enables the collider only after TestObject is destroyed when IsDestroyed is true, or
 * only while TestObject exists when it is false.
 */
using UnityEngine;

public class DestructOrderController : MonoBehaviour 
{
	public GameObject TestObject;
	public bool IsDestroyed = true;

	public void Update () 
	{
		if (IsDestroyed)
		{
			if (TestObject == null)
			{
				collider.enabled = true;
			}
			else
			{
				collider.enabled = false;
			}
		}
		else
		{
			if (TestObject == null)
			{
				collider.enabled = false;
			}
			else
			{
				collider.enabled = true;
			}		
		}
	}
}
