using UnityEngine;

/// <summary>
/// Holds message lists only; nothing here reads or shows them.
/// </summary>
public class MessageSystem : MonoBehaviour {

    //Good and Bad tutorial messages 
    public string[] ListOfGoodMsgs;
    public string[] ListOfBadMsgs;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
