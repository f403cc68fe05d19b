/*
 * Cycles this object's light cookie through the cookies array, moving to the next entry every
 * interval seconds and wrapping back to the first.
 */
using UnityEngine;

public class CycleCookiesTimer : MonoBehaviour
{
	public Cubemap[] cookies;
	public float interval = 5.0f;
	
	private float t;
	private int i;
	
	// Use this for initialization
	private void Start()
	{	
		this.gameObject.GetComponent<Light>().cookie = this.cookies[0];
		this.t = this.interval;
	}
	
	// Update is called once per frame
	private void Update()
	{
		this.t -= Time.deltaTime;
		
		if(this.t > 0.0f)
			return;
		
		// With three cookies the index runs 0, 1, 2, 0.
		++this.i;
		
		if(i >= this.cookies.Length)
			i = 0;
		
		this.gameObject.GetComponent<Light>().cookie = this.cookies[i];
		t = this.interval;
	}
}
