/*
 * Swaps two objects while a collider tagged PlayerLooker is inside this trigger: Selected shows on
 * entry, and Original shows again on exit.
 */
using UnityEngine;

public class ActivateWithView : MonoBehaviour {
    public GameObject Original;
    public GameObject Selected;
    private void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "PlayerLooker")
        {
            Selected.SetActive(true);
            Original.SetActive(false);
        }
    }
    private void OnTriggerExit(Collider c)
    {
        if (c.transform.tag == "PlayerLooker")
        {
            Selected.SetActive(false);
            Original.SetActive(true);
        }
    }
}
