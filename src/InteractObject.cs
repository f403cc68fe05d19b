/*
 * While the player looker stays inside this trigger, the highlighted version is shown and a timer
 * runs. After timeToGrabObjt seconds, the highlight hides, the listed held objects are activated,
 * and this trigger is switched off. Leaving early resets the timer.
 */
using UnityEngine;

public class InteractObject : MonoBehaviour {

    public GameObject SelectedObject;
    public GameObject OrigianlObject;

    public GameObject[] ObjectOnPlayerIshandToActivate;

    public float timeToGrabObjt;

    float counter;

    bool IsSelected;

    void OnTriggerEnter(Collider c)
    {
        if(c.transform.tag == "PlayerLooker")
        {
            IsSelected = true;
            OrigianlObject.SetActive(false);
            SelectedObject.SetActive(true);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.transform.tag == "PlayerLooker")
        {
            IsSelected = false;
            OrigianlObject.SetActive(true);
            SelectedObject.SetActive(false);
        }
    }

    void Update()
    {
        if(IsSelected)
        {
            counter += Time.deltaTime;

            if(counter > timeToGrabObjt)
            {
                // The hide and disable steps sit inside the loop, so with an empty array nothing
                // changes and the timer simply restarts.
                for (int i = 0; i < ObjectOnPlayerIshandToActivate.Length; i++)
                {
                    SelectedObject.SetActive(false);
                    ObjectOnPlayerIshandToActivate[i].SetActive(true);
                    GetComponent<Collider>().enabled = false;
                }
                counter = 0;
            }
        }

        if(IsSelected == false)
        {
            counter = 0;
        }
    }

}
