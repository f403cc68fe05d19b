/*
 * Moves a person toward a target point every frame and picks what it does on arrival by its
 * PersonType. Others steer it through MoveTo, which sets the target, place in line and target
 * name. Sneaky people walk forward through SneakyPaths and walk back once HP reaches 0, while
 * Pedestrians go back and forth between the two Paths. Reaching a point whose target name is
 * "Exit" or "Entrance" destroys the object. BadPoints is filled in by PersonGenerator.
 */
using UnityEngine;
using System.Collections;

public class PersonManager : MonoBehaviour {

    // Person Type
    public enum PersonType
    {
        Good,
        Bad,
        Sneaky,
        Pedestrian
    }
    public PersonType personType;

    private Vector3 Target;
    [HideInInspector]
    public int PlaceInLine;
    private bool isMoving;
    [HideInInspector]
    public float HowLongItStopsFor;
    [HideInInspector]
    public bool isStopping;
    bool toggleStop;
    [HideInInspector]
    public int BadPoints; // this points < 1 is good,this points >= 1 is bad
    [HideInInspector]
    public Transform thePlayer;
	public AudioClip[] HitByPlayerSound;
	private AudioClip currentSound;
	
	[HideInInspector]
	public Vector3[] Paths = new Vector3[2];
	[HideInInspector]
	public ArrayList SneakyPaths = new ArrayList();
	/// <summary>
	/// Starts at 1, so a Sneaky person heads to SneakyPaths[1] first; the list needs at least two
	/// entries, each a boxed Vector3.
	/// </summary>
	private int SneakyPathID = 1;

    [HideInInspector]
    public string TargetName = "none";
    [HideInInspector]
    public float speed = 5;
    [HideInInspector]
    public float RunAwaySpeed = 5;
    [HideInInspector]
    public int HP = 100;

    void Start()
    {
       
        // Target starts at the current position so nothing moves until MoveTo sets a real one.
        Target = transform.position;
        if (personType == PersonType.Sneaky)
        {
            MoveTo((Vector3)SneakyPaths[SneakyPathID],-1);
            
        }
        if(personType == PersonType.Pedestrian)
        {
            // Random.Range(0, 2) gives 0 or 1, one end of the path.
            MoveTo(Paths[Random.Range(0, 2)], -1);
        }
    }
    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Weapon" && personType == PersonType.Sneaky)
        {
            BeenAttackByPlayer();
            NotificationCenter.DefaultCenter.PostNotification(this, "PlayerSawSneakyPerson");
        }
    }
    void BeenAttackByPlayer()
    {
        //Do something when hit by player
        GetComponent<Animator>().Play("Hit");

		currentSound = HitByPlayerSound[Random.Range(0,HitByPlayerSound.Length)];
		GetComponent<AudioSource>().clip = currentSound;
		GetComponent<AudioSource>().Play();
        // From HP 100, hits leave 65, then 30, then 0 (clamped from -5), so the third hit turns it
        // back.
        ReduceHealth(35);
    }

    public void LookAtTarget(Transform theTarget)
    {
        transform.LookAt(new Vector3(theTarget.position.x, transform.position.y, theTarget.position.z), Vector3.up);
    }

    public void MoveTo(Vector3 NextPlacePos, int PlaceID,string NewName="None")// Move to next target
    {
        Target = NextPlacePos;
        PlaceInLine = PlaceID;
        isMoving = true;
        TargetName = NewName;
    }
    public void ReduceHealth(int  amount)
    {
        HP -= amount;
        // Each call that leaves HP at or below 0 calls TurnBackNow again, stepping one more
        // waypoint back.
        if(HP <= 0)
        {
            HP = 0;
            TurnBackNow();
        }
    }
    /// <summary>
    /// Turns around one waypoint back; below index 0 it is marked "Entrance" and removed on its
    /// next arrival.
    /// </summary>
    void TurnBackNow()
    {
        SneakyRunAway();
        // Running back uses RunAwaySpeed, and isStopping is cleared so the next arrival does not
        // pause.
        speed = RunAwaySpeed;
        isStopping = false;
        SneakyPathID--;
        if (SneakyPathID >= 0)
        {
            MoveTo((Vector3)SneakyPaths[SneakyPathID], -1);
        }
        else
        {
            TargetName = "Entrance";
        }
    }
    void SneakyRunAway()
    {
        GetComponent<Animator>().Play("RunAway");
    }
    /// <summary>
    /// Lifts the freeze set on arrival after waitTime seconds, letting Update move it again.
    /// </summary>
    IEnumerator SneakyUnStop(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        toggleStop = false;
        GetComponent<Animator>().Play("Walk");
    }
    void SneakyStopped()
    {
        GetComponent<Animator>().Play("Stop");
    }
    void Update()
    {
        // MoveTowards never overshoots, so the 0.2 distance check is reached; while toggleStop is
        // set it neither turns nor moves.
        if (isMoving == true && Vector3.Distance(transform.position, Target) > 0.2f)
        {
            if (toggleStop != true)
            {
                transform.LookAt(Target);
                transform.position = Vector3.MoveTowards(transform.position, Target, speed * Time.deltaTime);
            }
        }
        else if (isMoving == true && Vector3.Distance(transform.position, Target) <= 0.2f)
        {
            // The pause sets toggleStop, but the next target is still chosen below, so it heads
            // there once SneakyUnStop runs.
            if (isStopping && personType == PersonType.Sneaky)
            {
                SneakyStopped();
                toggleStop = true;
                StartCoroutine(SneakyUnStop(HowLongItStopsFor));
            }
            

            isMoving = false;

            // With HP left it advances, and past the last waypoint it gets "Entrance" and is
            // destroyed below in this same frame; with HP 0 it steps back the way TurnBackNow
            // does.
            if (personType == PersonType.Sneaky)
            {
                if (HP > 0)
                {
                    SneakyPathID++;
                    if (SneakyPaths.Count > SneakyPathID)
                    {
                        MoveTo((Vector3)SneakyPaths[SneakyPathID], -1);// move to next target
                    }
                    else
                    {
                        TargetName = "Entrance";
                    }
                }
                else
                {
                    SneakyPathID--;
                    if (SneakyPathID >= 0)
                    {
                        MoveTo((Vector3)SneakyPaths[SneakyPathID], -1);
                    }
                    else
                    {
                        TargetName = "Entrance";
                    }
                }
            }
            // The MoveTo calls above set TargetName to "None", so removal happens only when no
            // further waypoint was found or the reached target's own name was "Exit" or
            // "Entrance".
            if (TargetName == "Exit" || TargetName == "Entrance")
            {
                Destroy(this.gameObject);
            }
            if (personType == PersonType.Pedestrian)
            {
                // Vector3 == compares with a small tolerance, so reaching Paths[0] sends it to
                // Paths[1] and anything else back to Paths[0].
                if (Target == Paths[0])
                {
                    MoveTo(Paths[1], -1, "None");
                }
                else
                {
                    MoveTo(Paths[0], -1, "None");
                }
            }
            // Place 0 faces the player on the horizontal plane; Sneaky and Pedestrian moves pass
            // -1.
            if(PlaceInLine == 0)
            {
                LookAtTarget(thePlayer);
            }
        }
    }

}
