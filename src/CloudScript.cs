using UnityEngine;

public class CloudScript : MonoBehaviour 
{
	// wind speed on X axis
	public float WindSpeed = 0.01f;
	// set the destroy point, after that it will be destroyed
	public float DestroyXCoord;
	// the tween duration, which is set in cloud generator
	public float iTweenTime;
	// Use this for initialization
	void Start () 
	{
	

	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Translate(WindSpeed * Time.deltaTime, 0, 0);

		// DestroyXCoord must lie on the side the cloud drifts toward, given by the sign of
		// WindSpeed, or the cloud is destroyed on its first frame.
		if (WindSpeed > 0)
		{
			if (transform.localPosition.x > DestroyXCoord)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if (transform.localPosition.x < DestroyXCoord)
			{
				Destroy(gameObject);
			}
		}
	}
}
