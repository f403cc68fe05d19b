using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Toggles a skeleton material between an opaque toon shader and a transparent cutout one whenever
/// XRaySwich is posted.
/// </summary>
public class AffectedByXRay : MonoBehaviour {

    //Wehn we contact the notification in playercharacter we switch on this
    bool inSkeletonView;

    Shader DefaultSkeletonShader;
    Shader ActiveSkeletonShader;
    Material[] MaterialList;
    Color[] BodyMats = new Color[4];

    List<GameObject> NormalObjects = new List<GameObject>();
    List<GameObject> BlackObjects = new List<GameObject>();
    

	// Use this for initialization
	void Start () {
        NotificationCenter.DefaultCenter.AddObserver(this, "XRaySwich");
        //Find all the shaders
        DefaultSkeletonShader = Shader.Find("Legacy Shaders/Transparent/Cutout/Diffuse");
        ActiveSkeletonShader = Shader.Find("Toon/Basic");
        //Material 0 is the skeleton, 1 to 4 the body, whose colours come back after the x-ray
        MaterialList = GetComponent<Renderer>().materials;
        for (int i = 0; i < 4; i++)
        {
            BodyMats[i] = MaterialList[i + 1].color;
        }
	}

    private void XRaySwich()
    {
        // Each notification flips the view, so two posts return it to normal.
        inSkeletonView = !inSkeletonView;
        SkeletonViewToggle();
    }

    private void SetBlackClothes()
    {
        // Blackens every material of each listed object and of its direct children; grandchildren
        // are untouched, and every child needs a Renderer.
        for (int i = 0; i < BlackObjects.Count; i++)
        {
            //If the object is turned black set all of their materials to black
            Material[] mats = BlackObjects[i].GetComponent<Renderer>().materials;
            for (int x = 0; x < mats.Length; x++)
            {
                mats[x].color = Color.black;
            }

            //Go through all of the childern of black objects and turn them black
            for (int x = 0; x < BlackObjects[i].transform.childCount; x++)
            {
                Material[] children = BlackObjects[i].transform.GetChild(x).GetComponent<Renderer>().materials;
                for (int y = 0; y < children.Length; y++)
                {
                    children[y].color = Color.black;
                }
            }
        }
    }

    private void SkeletonViewToggle()
    {


       //If the skeleton is to be active
       if (inSkeletonView)
       {
           // Slot 0 is the skeleton: alpha 1 with the toon shader shows it, alpha 0 under cutout
           // hides it.
           MaterialList[0].shader = ActiveSkeletonShader;
           MaterialList[0].color = new Color(MaterialList[0].color.r, MaterialList[0].color.g, MaterialList[0].color.b, 1);
       }
       else
       {
           MaterialList[0].shader = DefaultSkeletonShader;
           MaterialList[0].color = new Color(MaterialList[0].color.r, MaterialList[0].color.g, MaterialList[0].color.b, 0);
       }

       //Black Torso when xray's applied
       for (int i = 1; i < 5; i++)
       {
           // Slots 1 to 4 are body materials; BodyMats[i - 1] is the colour restored for slot i,
           // so MaterialList needs at least five entries.
           if (inSkeletonView)
           {
               MaterialList[i].color = Color.black;
           }
           else
           {
               MaterialList[i].color = BodyMats[i - 1];
           }
       }

    }

}
