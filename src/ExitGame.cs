/*
 * Quits the application as soon as this object becomes enabled.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {


    private void OnEnable()
    {
        Application.Quit();
    }
}
