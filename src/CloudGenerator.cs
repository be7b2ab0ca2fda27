/*
 * Spawns a random cloud prefab after each random delay and places it at a random local position
 * beside the generator. It also gives the cloud's CloudScript a random wind speed and tween time.
 * SetTime stamps the current time and draws the next delay, so Start and each spawn restart the
 * countdown.
 */
using UnityEngine;

public class CloudGenerator : MonoBehaviour 
{
	public GameObject[] Clouds;

	public float MinSpownTime;
	public float MaxSpownTime;

	public float MinWindSpeed;
	public float MaxWindSpeed;

	public float MaxPosY;
	public float MinPosY;

	public float MaxPosX;
	public float MinPosX;

	public float MaxiTweenTime;
	public float MiniTweenTime;

	// private
	private float _timer;
	private float _delay;
	private float _cloudDepth;

	// if false, the generator object is deactivated on start
	private bool _activated = true;

	// Use this for initialization
	void Start () 
	{
		if (!_activated)
		{
			gameObject.SetActive(false);
		}
		SetTime();
	}
	
	// Update is called once per frame
	void Update () 
	{			
		if (Clouds.Length == 0)
		{
			return;
		}

		// A spawn happens on the first frame past timer plus delay; with a delay of 3 drawn at
		// time 10, that is the first frame after 13.
		if (_timer + _delay < Time.time)
		{
			SetTime();
			int index = Random.Range(0, Clouds.Length);
			Vector3 randomPosition = new Vector3(Random.Range(MinPosX, MaxPosX), Random.Range(MinPosY, MaxPosY), _cloudDepth);
			GameObject cloud = (GameObject)Instantiate(Clouds[index], Vector3.zero, Quaternion.identity);

			cloud.transform.parent = this.transform.parent;
			// Set after parenting, so the random position is measured in the space of the
			// generator's parent.
			cloud.transform.localPosition = randomPosition;
			CloudScript cloudS = cloud.GetComponent<CloudScript>();
			cloudS.WindSpeed = Random.Range(MinWindSpeed, MaxWindSpeed);
			cloudS.iTweenTime = Random.Range(MiniTweenTime, MaxiTweenTime);
		}
	}

	private void SetTime()
	{
		_timer = Time.time;
		_delay = Random.Range(MinSpownTime, MaxSpownTime);
	}
}
