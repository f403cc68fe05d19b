/*
 * Each time the object is enabled, it disables itself after TimeToDeactivate seconds.
 */
using UnityEngine;

public class DeactivateMySelf : MonoBehaviour {

    public float TimeToDeactivate;
    private void OnEnable()
    {
        Invoke("DeactivateMyself",TimeToDeactivate );
    }

    void DeactivateMyself()
    {
        gameObject.SetActive(false);
    }
}
