/*
 * Animates and voices a door that a Person or SneakyPerson opens and that closes after
 * TimeToCloseDoor seconds. Party-state notifications decide whether a good or bad crowd sound
 * replaces the open sound. After PartyIsOver_Bad, the player looker entering the trigger explodes
 * the door; after PartyIsOver_Good, the door stays open with its collider off.
 */
using UnityEngine;
using UnityEngine.Audio ;

public class DoorEnter : MonoBehaviour {

    public AudioClip[] DoorOpenPartyGood;
    public AudioClip[] DoorOpenPartyBad;

    public AudioClip[] DoorOpenSound;
    public AudioClip[] DoorCloseSound; 
    public AudioClip DoorExplode;

    private AudioClip currentSound;

     public AudioMixerSnapshot DoorOpenSnapshot;
    public AudioMixerSnapshot DoorCloseSnapshot;

    public float TimeToCloseDoor;
    public GameObject DoorExplosionEffect;
    bool PartyIsGoodNow;
    bool PartyIsBadNow;

    bool PartyIsNowOver_Bad;
	// Use this for initialization
	void Start () {
        // Each name registered here matches one of the public methods below that sets the party
        // flags.
        NotificationCenter.DefaultCenter.AddObserver(this, "PartyIsOver_Bad");
        NotificationCenter.DefaultCenter.AddObserver(this, "PartyIsOver_Good");
        NotificationCenter.DefaultCenter.AddObserver(this, "PartyIsGood");
        NotificationCenter.DefaultCenter.AddObserver(this, "PartyIsNormal");
        NotificationCenter.DefaultCenter.AddObserver(this, "PartyIsBad");

	}

    public void PartyIsOver_Bad()
    {
        PartyIsNowOver_Bad = true;
    }
    public void PartyIsOver_Good()
    {
       GetComponent<Animator>().Play("DoorStayOpen");
       // With the collider off, no further trigger contact can open or explode this door.
       GetComponent<Collider>().enabled = false;
 
    }

    private void ExplodeDoor()
    {
        //change the door sound here
        GetComponent<AudioSource>().clip = DoorExplode;
        GetComponent<AudioSource>().Play();
        GetComponent<Animator>().Play("DoorExplode");
        DoorExplosionEffect.SetActive(true);

    }

    /// <summary>
    /// PartyIsGood and PartyIsBad clear each other, so at most one party sound plays per opening.
    /// </summary>
    public void PartyIsGood()
    {
        PartyIsGoodNow = true;
        PartyIsBadNow = false;

    }
    public void PartyIsBad()
    {
        PartyIsBadNow = true;
        PartyIsGoodNow = false;
    }
    public void PartyIsNormal()
    {
        PartyIsGoodNow = false;
        PartyIsBadNow = false;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Person" || c.transform.tag == "SneakyPerson")
        {
            DoorOpen();

        }
        // Nothing here clears PartyIsNowOver_Bad, so every later player contact triggers the
        // explosion again.
        if (c.transform.tag == "PlayerLooker" && PartyIsNowOver_Bad == true)
        {
            ExplodeDoor();
        }

    }

    void DoorIsCLose()
    {
        DoorCloseSnapshot.TransitionTo(.01f);
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so with 3 clips it returns 0, 1 or 2. An
    /// empty array would fail on indexing.
    /// </summary>
    private void DoorOpen()
    {
        //Set a random sound from the list 
        currentSound = DoorOpenSound[Random.Range(0, DoorOpenSound.Length)];
        //Play that sound
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();


        DoorOpenSnapshot.TransitionTo(.01f);

        GetComponent<Animator>().Play("DoorOpen");

        // Assigning a new clip and calling Play restarts the AudioSource, so a party sound cuts
        // off the open sound that just started.
        if (PartyIsGoodNow == true)
        {
            currentSound = DoorOpenPartyGood[Random.Range(0, DoorOpenPartyGood.Length)];
            GetComponent<AudioSource>().clip = currentSound;
            GetComponent<AudioSource>().Play();
        }

        if (PartyIsBadNow == true)
        {
            currentSound = DoorOpenPartyBad[Random.Range(0, DoorOpenPartyBad.Length)];
            GetComponent<AudioSource>().clip = currentSound;
            GetComponent<AudioSource>().Play();
        }

        // Each opening schedules its own DoorClosing, so two people entering close together cause
        // two close calls.
        Invoke("DoorClosing", TimeToCloseDoor);
    }
    void DoorClosing()
    {
        //Set a random sound from the list 
        currentSound = DoorCloseSound[Random.Range(0, DoorCloseSound.Length)];
        //Play that sound
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();
        GetComponent<Animator>().Play("DoorClose");
    }
}
