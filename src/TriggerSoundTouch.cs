using UnityEngine;

public class TriggerSoundTouch : MonoBehaviour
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
	/// Plays the attached sound on click, if there is one.
	/// </summary>
	private void OnMouseDown()
	{
		if(this.gameObject.GetComponent<AudioSource>() != null)
			this.gameObject.GetComponent<AudioSource>().Play();
	}
}
