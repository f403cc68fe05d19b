/*
 * Draws editor gizmos for a path made of this object's children. The first child is a green cube,
 * ordinary points are small yellow cubes linked to the previous child, and Entrance or Exit
 * children are larger cubes linked back to the first child.
 */
using UnityEngine;

public class LinePointGizmo : MonoBehaviour {

    void OnDrawGizmos()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if(i == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(.5f, .5f, .5f));
            }
            else if(i == transform.childCount-3)
            {
                // This index test runs before the name tests, so with 6 children, index 3 is drawn
                // red even if it is named Entrance or Exit.
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(i - 1).position);
                Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(.5f, .5f, .5f));
            }
            else if(transform.GetChild(i).name == "Exit")
            {


                // Gizmos.color is set only after this line, so the line keeps the colour left by
                // the previous child.
                Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(0).position);
                Gizmos.color = Color.red;
                Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(.8f, .8f, .8f));
            }
            else if (transform.GetChild(i).name == "Entrance")
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(0).position);
                Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(.8f, .8f, .8f));
            }
            else
            {
                // As with Exit, this line uses the colour left over from the previous child, since
                // yellow is set only afterwards.
                Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(i - 1).position);
                Gizmos.color = Color.yellow;
                Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(.3f, .3f, .3f));
            
            }
        }
    }
}
