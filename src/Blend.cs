using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it adds no setup or per-frame work.
/// </summary>
public class Blend : MonoBehaviour {



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
