/*
 * Drives one queued person's animation through a five-mode state machine that reacts to
 * notifications and collisions. Walk returns to Idle after 1 second and Hit after 2 seconds. Leave
 * and Stamped never change mode themselves; they repost a notification every 2 seconds and every 1
 * second. Idle slowly drains Patience, and once it falls below 0.3 the next entry into Idle plays
 * an unpatient animation. All the timed modes share the counter field.
 */
using UnityEngine;

public class PersonBehive : MonoBehaviour 
{
	#region  PROPERTIES

	private string currentAnimation;
	/// <summary>
	/// Patience is reset to 1 whenever Idle is exited.
	/// </summary>
	public float Patience = 1.0f;
	public float PatienceLostBySecond = 0.001f;
	private float counter;

	public string[] IddleAnimationList;
	public string[] UnpatientAnimationList;

	private AudioClip currentSound;
	public AudioClip[] UnpatientSoundList;
	public AudioClip[] StampedSoundList;
	public AudioClip[] LeaveSoundList;
	public AudioClip[] HitSoundList;

	private bool PersonIsUnpatient;


	private PersonManager ThePersonManager;
		
	public GameObject StamInTheFaceMark;

	#endregion
	
	#region STATE MACHINE
	
	public PersonMode currentPersonMode;
	
	public enum PersonMode
	{
		Idle,
		Walk,
		Hit,
		Stamped,
		Leave,
	}

	#endregion
	
	// Use this for initialization
	private void Start () 
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "StampInTheFace");

		ThePersonManager = gameObject.GetComponent<PersonManager>();

		currentPersonMode =  PersonMode.Idle;
		
		// Because currentPersonMode is already Idle, this call runs Exit_IdleMode, which resets
		// Patience to 1, and then Enter_IdleMode picks the first animation.
		ChangeToState(PersonMode.Idle);

		NotificationCenter.DefaultCenter.AddObserver(this, "MoveInQueue");

		NotificationCenter.DefaultCenter.AddObserver(this, "Player_No");
	}

	private void OnCollisionEnter(Collision c)
	{
		// A second hit while already in Hit exits and re-enters that mode, which zeroes counter
		// and restarts the 2-second timer.
		if(c.transform.tag == "Weapon")
		{
					ChangeToState(PersonMode.Hit);
			

		}
	}

	private void StampInTheFace()
	{
		// Only the person at the front of the line, at place 0, reacts.
		if(ThePersonManager.PlaceInLine == 0)
		{
			StamInTheFaceMark.SetActive(true);
			ChangeToState(PersonMode.Stamped);
		}
	}

	public void MoveInQueue()
	{
		ChangeToState(PersonMode.Walk);
	}

	public void Player_No()
	{
		
		if(ThePersonManager && ThePersonManager.PlaceInLine == 0)
		{
			ChangeToState(PersonMode.Leave);
		}
		
	}

	private void AnimationPlaySound(string soundName)
	{
		switch(soundName)
		{
		case "Hit":
			// The int overload of Random.Range excludes its upper bound, so the index always stays
			// inside the list.
			currentSound = HitSoundList[Random.Range(0,HitSoundList.Length)];
			GetComponent<AudioSource>().clip = currentSound;
			GetComponent<AudioSource>().Play();
			break;
		case "Unpatient":
			currentSound = UnpatientSoundList[Random.Range(0,UnpatientSoundList.Length)];
			GetComponent<AudioSource>().clip = currentSound;
			GetComponent<AudioSource>().Play();
			break;
		case "Leave":
			currentSound = LeaveSoundList[Random.Range(0,LeaveSoundList.Length)];
			GetComponent<AudioSource>().clip = currentSound;
			GetComponent<AudioSource>().Play();
			break;

		case "Stamped":
			currentSound = StampedSoundList[Random.Range(0,StampedSoundList.Length)];
			GetComponent<AudioSource>().clip = currentSound;
			GetComponent<AudioSource>().Play();
			break;
		}

	}

	public void ChangeToState( PersonMode state)
	{
		ExitCurrentMode();
		currentPersonMode = state;
		EnterCurrentMode();
	}
	
	// Update is called once per frame
	private void Update () 
	{

		// This flag only decides which animation the next Enter_IdleMode plays.
		if(Patience <.3)
		{
			PersonIsUnpatient = true;
		}

		switch (currentPersonMode)
		{
		case PersonMode.Idle:
			Update_IdleMode();
			break;
		case PersonMode.Leave:
			Update_LeaveMode();
			break;
		case PersonMode.Hit:
			Update_HitMode();
			break;
		case PersonMode.Stamped:
			Update_StampedMode();
			break;
		case PersonMode.Walk:
			Update_WalkMode();
			break;
		}
	}
	
	
	
	#region IDLE MODE
	
	private void Enter_IdleMode()
	{
		// Sets a loss per frame between 0.00001 and 0.0001. It is subtracted once per Update with
		// no deltaTime, so at the highest rate Patience falls from 1 to below 0.3 after 7000
		// frames.
		PatienceLostBySecond = 0.001f * Random.Range(1f,10f) / 100f;

		if(PersonIsUnpatient)
		{
			currentAnimation = UnpatientAnimationList[Random.Range(0,UnpatientAnimationList.Length)];
			GetComponent<Animator>().Play(currentAnimation);
			// The flag is cleared so that the unpatient animation plays once, until patience drops
			// again.
			PersonIsUnpatient = false;
		}
		else
		{
			currentAnimation = IddleAnimationList[Random.Range(0,IddleAnimationList.Length)];
			GetComponent<Animator>().Play(currentAnimation);
		}



	}
	private void Update_IdleMode()
	{
		Patience -= PatienceLostBySecond;

		if(Patience <= 0)
		{
			Patience = 0;
		}


		if(Patience < .3)
		{
			PersonIsUnpatient = true;
		}
	}
	private void Exit_IdleMode()
	{
		// Each idle spell starts at full patience, so even a short switch to Walk restores it.
		Patience = 1;
	}
	#endregion


	#region WALK MODE

	private void Enter_WalkMode()
	{
		GetComponent<Animator>().Play("Walk");
		
		
	}
	
	
	private void Update_WalkMode()
	{
		counter += Time.deltaTime;
		
		if(counter > 1.0f)
		{
			ChangeToState(PersonMode.Idle);
		}
		
	}
	private void Exit_WalkMode()
	{
		// Walk and Hit zero the shared counter on exit, so the next timed mode starts counting
		// from 0.
		counter = 0;
	}
	#endregion
	
	
	#region HIT MODE

	private void Enter_HitMode()
	{
		GetComponent<Animator>().Play("Hit");
	}
	
	
	private void Update_HitMode()
	{
		counter += Time.deltaTime;
		
		if(counter > 2.0f)
		{
			ChangeToState(PersonMode.Idle);
		}

	}
	private void Exit_HitMode()
	{
		counter = 0;

	}
	#endregion
	
	#region LEAVE MODE

	private void Enter_LeaveMode()
	{
		GetComponent<Animator>().Play("Leave");
	}

	private void Update_LeaveMode()
	{

		counter += Time.deltaTime;

		if(counter > 2.0f)
		{
			NotificationCenter.DefaultCenter.PostNotification(this,"Person_Leave");

			// Leave never changes mode on its own, so Person_Leave repeats every 2 seconds until
			// something else switches the state.
			counter = 0;
		}
	}
	private void Exit_LeaveMode()
	{

	}

	#endregion
	
	
	#region STAMPED MODE
	

	private void Enter_StampedMode()
	{
		GetComponent<Animator>().Play("Stamped");
	}


	
	
	private void Update_StampedMode()
	{
		
		counter += Time.deltaTime;
		
		if(counter > 1.0f)
		{
			

			NotificationCenter.DefaultCenter.PostNotification(this,"PersonStamped");

			// Stamped repeats the same way as Leave, posting PersonStamped every second.
			counter = 0;



			
		}

	}
	private void Exit_StampedMode()
	{

	}
	
	#endregion
	

	private void ExitCurrentMode()
	{
		switch(currentPersonMode)
		{
		case PersonMode.Idle:
			Exit_IdleMode();
			break;
		case PersonMode.Hit:
			Exit_HitMode();
			break;
		case PersonMode.Leave:
			Exit_LeaveMode();
			break;
		case PersonMode.Stamped:
			Exit_StampedMode();
			break;
		case PersonMode.Walk:
			Exit_WalkMode();
			break;
			
		}
	}

	private void EnterCurrentMode()
	{
		switch(currentPersonMode)
		{
		case PersonMode.Idle:
			Enter_IdleMode();
			break;
		case PersonMode.Hit:
			Enter_HitMode();
			break;
		case PersonMode.Leave:
			Enter_LeaveMode();
			break;
		case PersonMode.Stamped:
			Enter_StampedMode();
			break;
		case PersonMode.Walk:
			Enter_WalkMode();
			break;
		}
	}
}
