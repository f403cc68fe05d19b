using UnityEngine;

public class EscapeLoadScene : MonoBehaviour {

    public string nameOfLevelToLoad;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // GetKey is true on every held frame, so the load may be requested repeatedly.
        if (Input.GetKey("escape") == true)
        {
            Application.LoadLevel(nameOfLevelToLoad);
            
        }
	}
}
