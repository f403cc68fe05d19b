using UnityEngine;

public class Activate_and_Deactivate_GameObj : MonoBehaviour {

    public GameObject[] DeactivateThisObj;
    public GameObject[] ActivateThisObj;
    public bool HasTimeToDeactivate;
    public float TimeToActivatemyself;
    float counter;
    bool FunctionWasCalled;
	// Use this for initialization
	void Start () {
	
	}

    private void ActivateAndDeactivate()
    {
        // Activation runs before deactivation, so an object in both lists ends up inactive.
        ActivateObj();
        DeactivateObj();
        FunctionWasCalled = true;
    }

    private void DeactivateObj()
    {
        foreach (GameObject item in DeactivateThisObj)
        {
            item.SetActive(false);
        }
    }

    private void ActivateObj()
    {
        foreach (GameObject item in ActivateThisObj)
        {
            item.SetActive(true);
        }
    }

    /// <summary>
    /// Each enable restarts the timer; with no delay the swap happens right here.
    /// </summary>
    private void OnEnable()
    {
        counter = 0;
        if (HasTimeToDeactivate == false)
        {
            ActivateAndDeactivate();
        }
    }
	
	// Update is called once per frame
	void Update () {
        counter += Time.deltaTime;
        // FunctionWasCalled is never cleared, so the timed swap fires at most once, even across
        // re-enables.
        if (counter > TimeToActivatemyself && FunctionWasCalled == false)
        {
            ActivateAndDeactivate();
        }
	
	}
}
