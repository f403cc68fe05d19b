using UnityEngine;

public class JustLoadScene : MonoBehaviour {

    //Generics for just loadin a single scene

    public string NextlevelName;
    
    /// <summary>
    /// Loads NextlevelName as soon as this object is enabled, including when it starts active.
    /// </summary>
    void OnEnable()
    {
      Application.LoadLevel(NextlevelName);
    }
}
