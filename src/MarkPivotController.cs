using UnityEngine;

public class MarkPivotController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Forces the marker back to zero rotation every frame, so it stays upright whatever its
		// parent does.
		transform.rotation  = Quaternion.Euler(new Vector3());
	}
}
