/*
 * Glides this object toward the target with SmoothDamp each frame and stops once it reaches it.
 */
using UnityEngine;
public class MoveToAPoint : MonoBehaviour {

    public Transform target;
    public float smoothTime = 0.3F;
    public Vector3 velocity = Vector3.zero;
    private bool Stop;
 

    void Update()
    {

        
        if(Stop == false)
        {
            Vector3 targetPosition = target.TransformPoint(Vector3.zero);
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
        }

        // Unity's Vector3 equality allows tiny differences, so SmoothDamp's slowing approach can
        // still end here. After that, a moving target is no longer followed.
        if(transform.position == target.position)
        {
            Stop = true;
        }
    }
}
