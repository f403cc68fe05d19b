using UnityEngine;

public class FollowRotation : MonoBehaviour {

    public Transform ObjectToFollowOnYAxis;

	// Update is called once per frame
	void Update () {
        // Copies only the target's yaw; this object's own X and Z rotation stay.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, ObjectToFollowOnYAxis.eulerAngles.y, transform.eulerAngles.z);
	
	}
}
