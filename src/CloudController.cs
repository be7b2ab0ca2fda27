/*
 * Scales the cloud particle emission to the width of its renderer, once at start.
 */
using UnityEngine;

public class CloudController : MonoBehaviour 
{
	private const float rateCoef = 2;

	// Use this for initialization
	void Start () 
	{
		ParticleSystem system = gameObject.GetComponent<ParticleSystem>();
		ParticleSystemRenderer render = gameObject.GetComponent<ParticleSystemRenderer>();
		// A renderer 3 units wide gives an emission rate of 6.
		system.emissionRate = render.bounds.size.x * rateCoef;
	}
}
