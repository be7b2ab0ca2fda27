/*
 * Each frame it publishes mouse state into Globals for other scripts. This covers drag movement,
 * one-frame press and release flags, and the object and point under the cursor from a 1000-unit
 * raycast from the main camera. On a press it sends "Click" to the hit object and to its parent.
 */
using UnityEngine;

public class PickScript : MonoBehaviour
{
	public Ray ray;
	public RaycastHit hit;
    private Vector3 _previousMousePos;
          	
	// Update is called once per frame
	void Update ()
	{
	    if (Globals.MBLdrag)
	    {
	        // MouseSpeed is the screen movement since the last frame and is updated only while the
	        // left button is held.
	        Globals.MouseSpeed=Input.mousePosition - _previousMousePos;
	    }

	    _previousMousePos = Input.mousePosition;

		// Resetting these flags each frame keeps ClickEvent and MBL true only in the frame of
		// release or press.
		Globals.ClickEvent = false;
		if (Input.GetMouseButtonUp(0)) {
			Globals.ClickEvent = true;
			Globals.MBLdrag = false;
		}

        
	    Globals.MBL = false;
	    if (Input.GetMouseButtonDown(0))
	    {
	        Globals.MBL = true;
	        Globals.MBLdrag = true;
	    }

        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
       
		if(Physics.Raycast(ray,out hit,1000)){		
			
			if (hit.collider != null)
			{
				Globals.PickedObject=hit.collider.gameObject;
				Globals.PickPoint = hit.point;
			}
			else
			{
				Globals.PickedObject=null;
			}

            if (Globals.MBL) {
                // Both receivers are passed the hit collider's GameObject, and objects without a
                // Click method are skipped.
                hit.collider.gameObject.SendMessage("Click", hit.collider.gameObject, SendMessageOptions.DontRequireReceiver);
                if (hit.collider.transform.parent != null)
                    hit.collider.transform.parent.SendMessage("Click", hit.collider.gameObject, SendMessageOptions.DontRequireReceiver);
            }
		}			
		else
		{
			Globals.PickedObject=null;
		}
	}	
}
