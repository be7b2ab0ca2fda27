using UnityEngine;

/// <summary>
/// Script for star object on level
/// </summary>
public class StarScript : MonoBehaviour 
{
	#region Fields
    public GameObject Effect;
	const float animSpeed = 2f;
	#endregion

	#region Unity methods
	void Start () 
	{
		Animation a = GetComponentInChildren<Animation>();
		// Plays the child animation at double speed; it needs a child Animation with a default
		// clip.
		a[a.clip.name].speed = animSpeed;
	}
	#endregion
	
	#region Interaction

	/// <summary>
	/// if character triggers star, star must dissappear and character must 
	/// increase its numer of picked up stars
	/// </summary>
	private void Enter(GameObject obj)
	{
		// Only objects tagged Player collect the star. The object and its parent are both
		// notified, and either may lack a PickupStar receiver.
		if (obj.tag.Equals("Player"))
		{
            obj.SendMessage("PickupStar", SendMessageOptions.DontRequireReceiver);
            if (obj.transform.parent != null)
                obj.transform.parent.SendMessage("PickupStar", SendMessageOptions.DontRequireReceiver);
            if (Effect != null)
            {
                // The effect spawns half a unit below the star, rotated -90 degrees about X.
                Instantiate(Effect, transform.position - new Vector3(0, 0.5f, 0), Quaternion.Euler(new Vector3(-90f,0,0)));
            }
			if(Globals.SoundM)
				Globals.SoundM.PlaySound(Globals.Sounds.StarPickup);
            LevelManager.Instance.AddScore(Settings.StarScore);
			// Destroyed after scoring, so each star is collected once.
			Destroy(gameObject);
		}
	}
	#endregion
}
