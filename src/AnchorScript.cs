/*
 * Snaps an object, once in Start, to one of six screen points of the main camera: a corner or the
 * middle of the top or bottom edge. Each case converts a screen pixel point to world space and
 * takes its x and y, keeping the object's own z so its depth is unchanged. GetParentSize is
 * separate and merges the renderer bounds of a parent's direct children.
 */
using UnityEngine;

public class AnchorScript : MonoBehaviour {
	public AnchorScript.AnchorType Anchor;
	
	void Start() {
		float height = Camera.main.pixelHeight;
		float width = Camera.main.pixelWidth;
		switch (Anchor) 
		{
			case AnchorType.TopLeft:
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(0, height, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(0, height, 0)).y, transform.position.z);
			break;
			
			case AnchorType.TopMiddle:
				// Example: on an 800x480 screen this converts pixel point (400, 480), the middle
				// of the top edge.
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(width/2f, height, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(width/2f, height, 0)).y, transform.position.z);
			break;

			case AnchorType.TopRight:
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(width, height, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(width, height, 0)).y, transform.position.z);
			break;
			
			case AnchorType.DownLeft:
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y, transform.position.z);
			break;
			
			case AnchorType.DownMiddle:
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(width/2, 0, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(width/2f, 0, 0)).y, transform.position.z);
			break;
			
			case AnchorType.DownRight:
				transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(width, 0, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(width, 0, 0)).y, transform.position.z);
			break;
		}
	}
	
	public enum AnchorType {
		TopLeft = 0,
		TopMiddle = 1,
		TopRight = 2,
		DownLeft = 3,
		DownMiddle = 4,
		DownRight = 5
	}
	
	public Bounds GetParentSize(GameObject parent){
		// A default Bounds is a zero-size box at the world origin, so the returned box always
		// contains the origin as well as every child's bounds.
		Bounds bounds = new Bounds();
		
		// Only direct children are visited, and each one is read through its renderer.
		foreach (Transform child in parent.transform) {
			Debug.Log("child name: "+child.name+"   size:  "+child.renderer.bounds.extents);
			bounds.Encapsulate(child.gameObject.renderer.bounds);
		}
		return bounds;
	}
}
