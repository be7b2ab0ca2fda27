/*
 * Moves an object between its two child points, pointA and pointB. Enter starts Teleport, which
 * sends the object to whichever point is farther from it, optionally stops it, plays a sound and
 * adds Settings.TeleportScore through LevelManager.Instance. The _active flag makes every Enter
 * ignored for _recoveryTime seconds afterwards.
 */
using UnityEngine;
using System.Collections;

public class PortalScript : MonoBehaviour
{
    public bool StopAfter;

    private GameObject _pointA;
    private GameObject _pointB;
    private float _rotationSpeed = 100f;
    private bool _active = true;
    private float _recoveryTime=0.1f;
	
	
    private void Start()
	{
	    _pointA = transform.FindChild("pointA").gameObject;
	    _pointB = transform.FindChild("pointB").gameObject;
        // The renderers under both points are switched off so the points do not show in game.
        _pointA.GetComponentInChildren<MeshRenderer>().enabled=false;
        _pointB.GetComponentInChildren<MeshRenderer>().enabled=false;
	}

	
	private void Update()
	{
	}

    private void Enter(GameObject obj)
    {
        Debug.Log("enter " + obj);
        StartCoroutine(Teleport(obj, _recoveryTime));
    }

    private IEnumerator Teleport(GameObject tObj, float recTime)
    {
        if (_active)
        {
            _active = false;

            if (Globals.SoundM != null)
                Globals.SoundM.PlaySound(Globals.Sounds.Teleport);

            // Squared distances keep the comparison without square roots, an object nearer pointA
            // goes to pointB, and a tie sends it to pointA.
            if (Vector3.SqrMagnitude(_pointA.transform.position - tObj.transform.position) <
                (Vector3.SqrMagnitude(_pointB.transform.position - tObj.transform.position)))
            {                
                tObj.transform.position = _pointB.transform.position;                               
            }
            else
            {                
                tObj.transform.position = _pointA.transform.position;                              
            }

            if (StopAfter)
            {
                // When StopAfter is set, the teleported object must have a rigidbody.
                tObj.rigidbody.velocity = Vector3.zero;
            }

            LevelManager.Instance.AddScore(Settings.TeleportScore);
        }
        else
        {
            // An ignored call leaves _active untouched, so only the running teleport re-enables
            // the portal.
            yield break;
        }
                
        yield return new WaitForSeconds(recTime);
        _active = true;
    }

    
}
