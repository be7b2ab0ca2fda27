using UnityEngine;

public class UndestrBox : EntityClass {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// Only forwards to EntityClass.Click, adding no click handling of its own.
	/// </summary>
	public override void Click ()
	{
		base.Click ();
	}
}
