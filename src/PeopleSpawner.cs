/*
 * Spawns pedestrians at random spots between this object's first two children. Each one gets a
 * two-point path between those children, shifted by the same random X and Z offset as its spawn
 * position.
 */
using UnityEngine;

public class PeopleSpawner : MonoBehaviour 
{
	public GameObject PersonPrefab;

	public int AmountOfPeopleToSpawn = 30;

	public Vector2 OffsetZ = new Vector2(0,0);
	public Vector2 OffsetX = new Vector2(0,0);

	// Use this for initialization
	void Start () 
	{
		// The first two children serve as the path endpoints, so this object needs at least two
		// children.
		Vector3 Path0Position = transform.GetChild(0).position;
		Vector3 Path1Position = transform.GetChild(1).position;
		
		for(int i = 0; i < AmountOfPeopleToSpawn ; i++)
		{
			
			float offsetX = Random.Range(OffsetX.x,OffsetX.y);
			float offsetZ = Random.Range(OffsetZ.x,OffsetZ.y);

			Vector3 SpawnPosition = new Vector3 (Random.Range( Path0Position.x,Path1Position.x ) + offsetX,
			                                     Random.Range(Path0Position.y,Path1Position.y) ,
			                                     Random.Range(Path0Position.z,Path1Position.z) + offsetZ);
			
			PersonManager PM = (Instantiate(PersonPrefab,SpawnPosition, Quaternion.identity) as GameObject).GetComponent<PersonManager>();
			
			PM.personType = PersonManager.PersonType.Pedestrian;
			// Because offsetX and offsetZ are shared, each person's path runs parallel to the line
			// between the children; an OffsetX range of (-1, 1) shifts it by up to one unit.
			PM.Paths[0] = new Vector3 (Path0Position.x + offsetX, Path0Position.y, Path0Position.z + offsetZ);
				PM.Paths[1] = new Vector3 (Path1Position.x + offsetX, Path1Position.y, Path1Position.z + offsetZ);
				
			}
		
	}
		
		// Update is called once per frame
		void Update () 
	{
		
	}
}
