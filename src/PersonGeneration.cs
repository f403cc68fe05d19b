using UnityEngine;

/// <summary>
/// Empty behaviour; Start and Update do nothing, so attaching it changes nothing.
/// </summary>
public class PersonGeneration : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
