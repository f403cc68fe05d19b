using UnityEngine;

public class Rotate : MonoBehaviour
{
	public float speed;
	
	// Use this for initialization
	private void Start()
	{

	}
	
	// Update is called once per frame
	private void Update()
	{
		// Speed is in degrees per second about the Y axis, scaled by frame time.
		transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
	}
}
