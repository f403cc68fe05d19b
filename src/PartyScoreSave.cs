/*
 * Keeps one persistent object that copies each frame the PartyScore of a PartyManager found among
 * its children, so that the score survives scene loads.
 */
using UnityEngine;


public class PartyScoreSave : MonoBehaviour
{
	public float PartyScore;

	private PartyManager ThePartyManager;

	private static PartyScoreSave defaultPartyScore;

	public static PartyScoreSave Default
	{
		get
		{
			// A new object is created only when no instance has registered itself in Awake.
			if(!defaultPartyScore)
			{
				
				GameObject _object = new GameObject("Default Party Score Save");
				
				defaultPartyScore = _object.AddComponent<PartyScoreSave>();
				
			}
			return defaultPartyScore;
		}
	}
	
	private void Awake()
	{
		defaultPartyScore = this;
		ThePartyManager = GetComponentInChildren<PartyManager>(); 
		
		DontDestroyOnLoad(this.gameObject);

	}
	

	// Update is called once per frame
	void Update () 
	{
		PartyScore = ThePartyManager.PartyScore;




	}
}
