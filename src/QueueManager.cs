using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the line of guests at the club door. Its children are the places, from child 0 at the
/// front to the child three from the end, then "Entrance" and "Exit".
/// </summary>
public class QueueManager : MonoBehaviour
{
	public GameObject PersonPrefab;

	public Transform thePlayer;

	public GameObject SneakyPersonPrefab;

	/// <summary>
	/// Its children are the waypoints of the side path that sneaky guests walk.
	/// </summary>
	public Transform SneakyPath;

	public float TimeBetweenSneakyPersons;

	public float SneakyStopTime;

	private float counter;

	private List<PersonManager> PersonsInLine = new List<PersonManager>();

	// Use this for initialization
	private void Start()
	{
		for(int i = 0; i < transform.childCount - 2; i++)
		{
			PersonsInLine.Add(NewPerson(i));
		}

		NotificationCenter.DefaultCenter.AddObserver(this, "PersonStamped");
		NotificationCenter.DefaultCenter.AddObserver(this, "Person_Leave");
	}

	private PersonManager NewPerson(int place)
	{
		Vector3 PlacePosition = transform.GetChild(place).position;

		PersonManager PM = (Instantiate(PersonPrefab, PlacePosition, Quaternion.identity) as GameObject).GetComponent<PersonManager>();

		PM.thePlayer = thePlayer;
		PM.MoveTo(PlacePosition, place);

		return PM;
	}

	// Update is called once per frame
	private void Update()
	{
		counter += Time.deltaTime;

		if(counter > TimeBetweenSneakyPersons)
		{
			SendSneakyPerson();
			counter = 0;
		}
	}

	/// <summary>
	/// A sneaky guest starts at the path's first point and stops at each of the others.
	/// </summary>
	private void SendSneakyPerson()
	{
		PersonManager PM = (Instantiate(SneakyPersonPrefab, SneakyPath.GetChild(0).position, Quaternion.identity) as GameObject).GetComponent<PersonManager>();

		PM.personType = PersonManager.PersonType.Sneaky;
		for(int i = 0; i < SneakyPath.childCount; i++)
		{
			PM.SneakyPaths.Add(SneakyPath.GetChild(i).position);
		}
		PM.isStopping = true;
		PM.HowLongItStopsFor = SneakyStopTime;
	}

	/// <summary>
	/// A guest is bad from one bad point up.
	/// </summary>
	public bool isThePersonBad()
	{
		return PersonsInLine[0].BadPoints >= 1;
	}

	public int HowBadIsThisPerson()
	{
		return PersonsInLine[0].BadPoints;
	}

	private void PersonStamped()
	{
		MoveLine("Entrance");
	}

	private void Person_Leave()
	{
		MoveLine("Exit");
	}

	/// <summary>
	/// The front guest walks to the named child, the others move up one place and a new guest
	/// joins at the back.
	/// </summary>
	private void MoveLine(string Target)
	{
		PersonsInLine[0].MoveTo(transform.FindChild(Target).position, -1, Target);
		PersonsInLine.RemoveAt(0);

		for(int i = 0; i < PersonsInLine.Count; i++)
		{
			PersonsInLine[i].MoveTo(transform.GetChild(i).position, i);
		}
		PersonsInLine.Add(NewPerson(PersonsInLine.Count));

		// Walking also ends the repeated notification of the guest who went.
		NotificationCenter.DefaultCenter.PostNotification(this, "MoveInQueue");
	}
}
