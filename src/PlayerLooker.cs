/*
 * Turns the player's look trigger into notifications: entering or leaving a collider tagged
 * InteractiveObject, Person or SneakyPerson posts a matching seen or no-longer-seen message.
 */
using UnityEngine;

public class PlayerLooker : MonoBehaviour {



    /// <summary>
    /// The checks are separate ifs, but a collider has only one tag, so each contact posts at most
    /// one message.
    /// </summary>
    private void OnTriggerEnter(Collider c )
    {
        if (c.transform.tag == "InteractiveObject")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerSawAInteractiveItem");
        }
        if (c.transform.tag == "Person")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerSeeAPerson");
        }
        if (c.transform.tag == "SneakyPerson")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerSeeSneakyPerson");
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c.transform.tag == "InteractiveObject")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerDontSeeAInteractiveItem");
        }
        if (c.transform.tag == "Person")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerDontSeeAPerson");
        }
        if (c.transform.tag == "SneakyPerson")
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerDontSeeSneakyPerson");
        }

    }
}
