using UnityEngine;

public class TriggerParticlesTouch : MonoBehaviour
{
	
	// Use this for initialization
	private void Start()
	{	
		
	}
	
	// Update is called once per frame
	private void Update()
	{

	}
	
	/// <summary>
	/// Fires when this object's collider is clicked; it needs a collider to receive the click.
	/// </summary>
	private void OnMouseDown()
	{
		// Stop then Play restarts the effect on every click.
		this.gameObject.GetComponent<ParticleSystem>().Stop();
		this.gameObject.GetComponent<ParticleSystem>().Play();
		
		if(this.gameObject.GetComponent<AudioSource>() != null)
			this.gameObject.GetComponent<AudioSource>().Play();
	}
}
