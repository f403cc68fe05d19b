/*
 * Runs the party as a state machine with start, on, good-ending and bad-ending states, built
 * around a party score from 0 to 1. Player_Yes and Player_No are registered under matching
 * notification names. Each asks the QueueManager about the current person, moves the score and
 * head counts, and then calls CheckPartyScore to refresh the bars and pick the good or bad scene.
 * While the party is on, Update ends it when the score reaches 0 or the clock fills. Each ending
 * then posts notifications, waits and loads its ending scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyManager : MonoBehaviour
{
	public int IdealNumberOfPeopleInside = 30;

	/// <summary>
	/// The score moves by this amount on each decision, up or down depending on whether
	/// NumberOfPeople is over or under IdealNumberOfPeopleInside.
	/// </summary>
	public float OverFlowValue = 0.05f;

	//de 0 até 1, começa em 100%
	public float PartyScore = 1.0f;

	public Text numberofBADpeopleText;
	public Text numberofGOODpeopleText;


	private int NumberOfGOODPeopleInside;
	private int NumberOfBADPeopleInside;

	private int NumberOfPeople;

	private float counter;

	public float PartyTimeLimit_InSec;

	private float ClockCounter;

	/// <summary>
	/// Seconds an ending state waits before posting PrepareToCallNextScene; the next scene loads 5
	/// seconds after that.
	/// </summary>
	public float TimeAtGameOverScene;

	public Image PartyScoreBar;
	public Image PlayerSallayImage;

	public Image Clock;

	public QueueManager queueManager;

	public GameObject PartyScene_Good;
	public GameObject PartyScene_Bad;
	public GameObject PartyScene_Start;
	public GameObject PartyScene_IsOn;
	public GameObject PartyScene_Over_Good;
	public GameObject PartyScene_Over_Bad;

	public GameObject GoodPersonInEffect;
	public GameObject BadPersonInEffect;

	public GameObject PartyIsEndingEffect;

	private bool PartyIsGoodNow;
	private bool PartyIsBadNow;


	[HideInInspector]
	public int TotalPeopleLetIn;
	[HideInInspector]
	public int BadPeoplePermited;
	[HideInInspector]
	public int TotalEarnings;



	public PartyState currentState;
	
	public enum PartyState
	{
		PartyStart,
		PartyIsOn,
		PartyIsOver_Bad,
		PartyIsOver_Good,


	}



	
	public void AddPersonToTotalPeople()
	{
		print("added person");
		TotalPeopleLetIn++;
	}

	public void AddBadPeoplePermited()
	{
		print("Bad person added");
		BadPeoplePermited++;
	}

	public void AddTotalEarnings()
	{
		print("total earnings");
		TotalEarnings = TotalEarnings + 10;
	}

	// Use this for initialization
	private void Start()
	{
		// Hides every state scene first. ChangeToState then runs the exit of whatever currentState
		// holds (PartyStart by default, which zeroes counter) before Enter_PartyStart shows the
		// start scene.
		DeactivateAll();
		
		ChangeToState(PartyState.PartyStart);
		
		NotificationCenter.DefaultCenter.AddObserver(this, "PlayerCompleteTutorial");
		NotificationCenter.DefaultCenter.AddObserver(this, "GameReset");
		NotificationCenter.DefaultCenter.AddObserver(this, "Player_Yes");
		NotificationCenter.DefaultCenter.AddObserver(this, "Player_No");


	}

	private void PartyQualityLevel(string partyQuality)
	{
		
		switch(partyQuality)
		{
			
		case "PartyGood":
			PartyScene_Bad.SetActive(false);
			PartyScene_Good.SetActive(true);
			NotificationCenter.DefaultCenter.PostNotification(this,"PartyIsGood");

			break;
		case "PartyBad":
			PartyScene_Good.SetActive(false);
			PartyScene_Bad.SetActive(true);
			NotificationCenter.DefaultCenter.PostNotification(this,"PartyIsBad");

			break;
		}
		
		
	}
	
	private void PlayerCompleteTutorial()
	{
		
		ChangeToState(PartyState.PartyIsOn);
		
	}
	
	/// <summary>
	/// The bars receive the score before it is clamped to 1. A score above 0.7 selects the good
	/// scene and one below 0.7 the bad scene; exactly 0.7 leaves the current scene unchanged.
	/// </summary>
	private void CheckPartyScore()
	{
		PlayerSallayImage.fillAmount = PartyScore;
		PartyScoreBar.fillAmount = PartyScore;

		if(PartyScore >= 1)
		{
			PartyScore = 1;
		}

		if(PartyScore > 0.7f)
		{
			PartyQualityLevel("PartyGood");
		}
		if(PartyScore < 0.7f)
		{
			PartyQualityLevel("PartyBad");
		}


		
	}
	
	/// <summary>
	/// At exactly the ideal count both crowd checks fire and cancel out. Above the ideal count,
	/// admitting someone costs OverFlowValue; below it, admitting earns it.
	/// </summary>
	public void Player_Yes()
	{

		if(NumberOfPeople >= IdealNumberOfPeopleInside)
		{
			PartyScore-= OverFlowValue;
		}
		if(NumberOfPeople <= IdealNumberOfPeopleInside)
		{
			PartyScore += OverFlowValue;
		}




		if(queueManager.isThePersonBad())
		{
			BadPersonInEffect.SetActive(true);



			NumberOfBADPeopleInside++;
			int ThePersonBadness = queueManager.HowBadIsThisPerson();
			
			AddBadPeoplePermited();
			AddPersonToTotalPeople();

			// Badness is divided by 10, so a badness of 3 lowers the score by 0.3. There is no
			// lower clamp here; Update_PartyIsOn handles scores at or below 0.
			PartyScore -= ThePersonBadness /10f;

		}

		else
		{
			AddPersonToTotalPeople();
			AddTotalEarnings();

			NumberOfGOODPeopleInside++;
			GoodPersonInEffect.SetActive(true);

			PartyScore += 0.1f;

			if(PartyScore >= 1)
			{
				PartyScore = 1;
			}

		}
		// Only admissions raise the head count that the crowd checks compare against.
		NumberOfPeople++;


		numberofBADpeopleText.text = NumberOfBADPeopleInside.ToString();
		numberofGOODpeopleText.text = NumberOfGOODPeopleInside.ToString();


		CheckPartyScore();


	}
	
	/// <summary>
	/// Mirrors Player_Yes. Turning someone away is rewarded when the count is at or over the ideal
	/// and when the person is bad, and penalised otherwise. The head count does not change.
	/// </summary>
	public void Player_No()
	{
		if(NumberOfPeople >= IdealNumberOfPeopleInside)
		{
			PartyScore += OverFlowValue;
		}
		if(NumberOfPeople <= IdealNumberOfPeopleInside)
		{
			PartyScore -= OverFlowValue;
		}




		if(queueManager.isThePersonBad())
		{
			
			
			
			int ThePersonBadness = queueManager.HowBadIsThisPerson();
			
			PartyScore += ThePersonBadness /10f;

			if(PartyScore >= 1)
			{
				PartyScore = 1;
			}
		}
		
		else
		{
			PartyScore -= 0.1f;
		}
		
		
		CheckPartyScore();
	}
	
	private void DeactivateAll()
	{
		PartyScene_Start.SetActive(false);
		PartyScene_IsOn.SetActive(false);
		PartyScene_Over_Good.SetActive(false);
		PartyScene_Over_Bad.SetActive(false);
	}
	
	private void Update()
	{
		switch (currentState)
		{
		case PartyState.PartyStart :
			Update_PartyStart();
			break;
		case PartyState.PartyIsOn :
			Update_PartyIsOn();
			break;
		case PartyState.PartyIsOver_Good :
			Update_PartyIsOver_Good();
			break;
		case PartyState.PartyIsOver_Bad :
			Update_PartyIsOver_Bad();
			break;
		}
	}
	
	
	/// <summary>
	/// Exit has to run before currentState changes, so that the old state's scene is hidden and its
	/// counter is reset.
	/// </summary>
	public void ChangeToState(PartyState state)
	{
		ExitCurrentMode();
		currentState = state;
		EnterCurrentMode();
	}
	
	private void Enter_PartyStart()
	{
		PartyScene_Start.SetActive(true);

	}
	private void Update_PartyStart()
	{






	}
	private void Exit_PartyStart()
	{
		PartyScene_Start.SetActive(false);
		counter = 0;
	}
	
	private void Enter_PartyIsOn()
	{
		PartyScene_IsOn.SetActive(true);
	}
	private void Update_PartyIsOn()
	{
		// After the switch to the bad ending, the rest of this method still runs in the same
		// frame.
		if(PartyScore <= 0)
		{
			PartyScore = 0;
			ChangeToState(PartyState.PartyIsOver_Bad);
		}
		
		
		// The limit is multiplied by 60, so a value of 3 fills the clock after 180 seconds of
		// level time. That time includes the time spent in the start state.
		ClockCounter = Time.timeSinceLevelLoad / (60 * PartyTimeLimit_InSec);
		Clock.fillAmount = ClockCounter;
		
		if(ClockCounter > 0.9f)
		{
			NotificationCenter.DefaultCenter.PostNotification(this,"PartyIsEnding");
			PartyIsEndingEffect.SetActive(true);
			Clock.color = Color.red;
		}
		
		if(ClockCounter >= 1)
		{

			// At exactly 0.7 neither ending is chosen, and the party stays on.
			if(PartyScore < 0.7f)
			{
				ChangeToState(PartyState.PartyIsOver_Bad);
			}
			if(PartyScore > 0.7f)
			{
				ChangeToState(PartyState.PartyIsOver_Good);
			}
		}
	}
	private void Exit_PartyIsOn()
	{
		PartyScene_IsOn.SetActive(false);
	}
	
	private void Enter_PartyIsOver_Good()
	{
		NotificationCenter.DefaultCenter.PostNotification(this,"PartyIsOver_Good");
		PartyScene_Over_Good.SetActive(true);
	}


	private void Save()
	{
		PlayerPrefs.SetInt("TotalPeopleLetIn", TotalPeopleLetIn);
		PlayerPrefs.SetInt("BadPeoplePermited", BadPeoplePermited);
		PlayerPrefs.SetInt("TotalEarnings", TotalEarnings);



	}

	private void Update_PartyIsOver_Good()
	{
		// counter was zeroed when PartyStart exited and PartyIsOn never touches it, so it measures
		// the time spent in this ending.
		counter += Time.deltaTime;
		
		// With TimeAtGameOverScene at 3, PrepareToCallNextScene is posted every frame from 3 s on,
		// and the scene loads after 8 s.
		if(counter > TimeAtGameOverScene)
		{
			
			NotificationCenter.DefaultCenter.PostNotification(this,"PrepareToCallNextScene");
			
		
			if(counter > TimeAtGameOverScene + 5)
			{
				Save();

				Application.LoadLevel("GameOver_GoodEnding");
			}
			
		}
		
		
	}
	private void Exit_PartyIsOver_Good()
	{
		PartyScene_Over_Good.SetActive(false);
	}
	
	private void Enter_PartyIsOver_Bad()
	{
		// The bad ending saves as soon as it is entered, while the good ending saves just before
		// it loads its scene.
		Save();

		NotificationCenter.DefaultCenter.PostNotification(this,"PartyIsOver_Bad");
		PartyScene_Over_Bad.SetActive(true);
	}
	private void Update_PartyIsOver_Bad()
	{
		
		counter += Time.deltaTime;
		
		if(counter > TimeAtGameOverScene)
		{
			
			NotificationCenter.DefaultCenter.PostNotification(this,"PrepareToCallNextScene");
			
			if(counter > TimeAtGameOverScene + 5)
			{
				Application.LoadLevel("GameOver_BadEnding");
			}
			
		}
		
	}
	private void Exit_PartyIsOver_Bad()
	{
		PartyScene_Over_Bad.SetActive(false);
	}
	
	
	private void EnterCurrentMode()
	{
		switch(currentState)
		{
		case PartyState.PartyStart:
			Enter_PartyStart();
			break;
		case PartyState.PartyIsOn:
			Enter_PartyIsOn();
			break;
		case PartyState.PartyIsOver_Good:
			Enter_PartyIsOver_Good();
			break;
		case PartyState.PartyIsOver_Bad:
			Enter_PartyIsOver_Bad();
			break;
		}
	}
	
	private void ExitCurrentMode()
	{
		switch(currentState)
		{
		case PartyState.PartyStart:
			Exit_PartyStart();
			break;
		case PartyState.PartyIsOn:
			Exit_PartyIsOn();
			break;
		case PartyState.PartyIsOver_Good:
			Exit_PartyIsOver_Good();
			break;
		case PartyState.PartyIsOver_Bad:
			Exit_PartyIsOver_Bad();
			break;
		}
	}
}
