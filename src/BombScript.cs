/*
 * Explosive entity: when clicked during gameplay it pushes nearby rigidbodies away, spawns the
 * Explode effect, plays the TNT sound, runs the base click handling and removes itself.
 */
using UnityEngine;

public class BombScript : EntityClass {

	public bool LocalTriggerReact;
	public float Power;
	public float Radius;


	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (transform.position, Radius);
	}
	
	
	void Start () {
		TriggerReact = LocalTriggerReact;
	}
	
	
	void Update () {
	
	}

	
	public override void Click() {
		if (Globals.DisableGamePlay){
			return;
		}
		Collider[] objs = Physics.OverlapSphere(transform.position, Radius);
        
		for (int i = 0; i < objs.Length; i++){
			Vector3 p = transform.position - objs[i].transform.position;
			// Distance is clamped to at least 1, so force falls off as Power divided by distance
			// without growing huge near the centre: Power 500 gives 250 at 2 units and 500 at 0.5
			// units.
			float length = Mathf.Clamp(Vector3.Magnitude(p), 1, 1000);
			if (objs[i].rigidbody != null){
				objs[i].rigidbody.AddForce((p.normalized * -Power)/length);
			} else if (objs[i].transform.parent!=null && objs[i].transform.parent.rigidbody != null){
				objs[i].transform.parent.rigidbody.AddForce((p.normalized * -Power)/length);
			}
		}
		
		Instantiate(Explode, transform.position, Quaternion.identity);
		if (Globals.SoundM != null){
		Globals.SoundM.PlaySound(Globals.Sounds.TNT);
		}
		base.Click();
		Destroy(gameObject);
	}
	
	
}
