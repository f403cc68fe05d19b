/*
 * Restarts this object's particle system, and plays its audio source if it has one, first after
 * delay seconds and then every interval seconds.
 */
using UnityEngine;

public class TriggerParticlesTimer : MonoBehaviour
{
	public float delay;
	public float interval;
	
	private float t;
	
	// Use this for initialization
	private void Start()
	{	
		this.t = this.delay;
	}
	
	// Update is called once per frame
	private void Update()
	{
		this.t -= Time.deltaTime;
		
		if(this.t > 0.0f)
			return;
		
		// Stopping first makes a burst that is still running start over.
		this.gameObject.GetComponent<ParticleSystem>().Stop();
		this.gameObject.GetComponent<ParticleSystem>().Play();
		
		if(this.gameObject.GetComponent<AudioSource>() != null)
			this.gameObject.GetComponent<AudioSource>().Play();
		
		this.t = this.interval;
	}
}
