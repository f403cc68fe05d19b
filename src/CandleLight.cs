using UnityEngine;

/// <summary>
/// Flickers the light's green channel on a sine wave, updating it every 0.05 s rather than every
/// frame.
/// </summary>
public class CandleLight : MonoBehaviour
{
	private float delay;
	
	// Use this for initialization
	private void Start()
	{

	}
	
	// Update is called once per frame
	private void Update()
	{
		this.delay -= Time.deltaTime;
		
		if(this.delay > 0.0f)
			return;
		
		// Green stays within 0.7 to 1.0: 0.85 plus or minus 0.15.
		this.GetComponent<Light>().color =  new Color(1.0f, 0.7f + Mathf.Sin(Time.time * 10.0f) * 0.15f + 0.15f, 0.35f);
		this.delay = 0.05f;
	}
}
