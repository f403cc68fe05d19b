/*
 * Runs the player's five modes as a state machine: ChangeToState runs the old mode's Exit method,
 * stores the new mode and runs its Enter method, and Update calls the current mode's per-frame
 * method. Mouse press and release switch x-ray on and off, Y and N post yes and no notifications
 * this object itself observes, and other notifications move it into attack or back to idle.
 * Turning x-ray on and off each posts XRaySwich. The headset battery drains during x-ray; once
 * empty, the next x-ray attempt marks it dead for good and posts HeadsetIsDead.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public CameraFilterPack_TV_ARCADE shader1_1;
    public CameraFilterPack_TV_ARCADE shader2_1;
    public CameraFilterPack_Color_RGB shader1_2;
    public CameraFilterPack_Color_RGB shader2_2;

    public Animator WeaponAnimator;
    public Animator PlayerAnimator;
    public GameObject LowBatteryIcon;
    public GameObject NoBatteryIcon;
    public GameObject theTerminatorView;
    public GameObject[] WeaponList;
    public GameObject SayYesItem;
    private GameObject currentItemAtPlayerHands;

    public GameObject CameraFadeOut;

    public GameObject SeeObjectEffect;
    public GameObject SeeSneakypersonEffect;
    private bool BatteryIsDead = false;
    public enum PlayerMode
    {
        Idle = 0,
        SayYes = 1,
        SayNo = 2,
        Attack = 3,
        TerminatorView = 4
    }
    public UnityEngine.UI.Image HeadsetBatteryImage;
    /// <summary>
    /// Battery level from 1 down to 0, mirrored to the image fill amount on each drain step.
    /// </summary>
    float HeadsetBattery = 1;
    /// <summary>
    /// Timer shared by the attack duration and the x-ray battery drain.
    /// </summary>
    float counter;
    /// <summary>
    /// Taken off per full 10 seconds in x-ray; with 0.01 a full battery lasts about 1000 seconds of
    /// x-ray time.
    /// </summary>
    public float EnergyUseBy10Second = 0.01f;
    /// <summary>
    /// Seconds spent in attack before returning to Idle.
    /// </summary>
    public float TimeToDeactivateWeapon;
    private float PlayerScore = 0;
    public AudioClip StampSound;
    public AudioClip[] AttackSoundList;
    public AudioClip[] SayNoSoundList;
    public AudioClip[] SayYesSoundList;
    public AudioClip[] TurnOnXRaySound;
    public AudioClip[] TurnOFFXRaySound;

    private AudioClip currentSound;

    public PlayerMode currentPlayerMode;
    public float TimeAtSayNo = 3.0f;

    /// <summary>
    /// Guard so the fade-out object is turned on only for the first PrepareToCallNextScene.
    /// </summary>
    private bool ReceiveMsg = false;

    /// <summary>
    /// Set and cleared by notifications; SayYes mode waits for it before stamping.
    /// </summary>
    private bool SeeAPerson = false;

    void Start()
    {

        // Registers for notifications whose names match methods below.
        NotificationCenter.DefaultCenter.AddObserver(this, "Stamp");
        NotificationCenter.DefaultCenter.AddObserver(this, "Player_No");
        NotificationCenter.DefaultCenter.AddObserver(this, "Player_Yes");
        NotificationCenter.DefaultCenter.AddObserver(this, "PersonStamped");
        NotificationCenter.DefaultCenter.AddObserver(this, "Person_Leave");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerSeeSneakyPerson");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerSeeMobile");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerDontSeeMobile");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerGoIdle");
        NotificationCenter.DefaultCenter.AddObserver(this, "PrepareToCallNextScene");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerSawAInteractiveItem");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerDontSeeAInteractiveItem");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerSeeAPerson");
        NotificationCenter.DefaultCenter.AddObserver(this, "PlayerDontSeeAPerson");

    }
    void Stamp()
    {
        GetComponent<AudioSource>().clip = StampSound;
        GetComponent<AudioSource>().Play();
    }
    void PlayerSeeAPerson()
    {
        SeeAPerson = true;
    }
    void PlayerDontSeeAPerson()
    {
        SeeAPerson = false;
    }
    void PlayerSawAInteractiveItem()
    {
        SeeObjectEffect.SetActive(true);
    }
    void PlayerDontSeeAInteractiveItem()
    {
        SeeObjectEffect.SetActive(false);
    }
    void PrepareToCallNextScene()
    {
        if(ReceiveMsg == false)
        {
            CameraFadeOut.SetActive(true);
            ReceiveMsg = true;
        }
    }

    public void PersonStamped()
    {
        ChangeToState(PlayerMode.Idle);
    }
    public void Person_Leave()
    {
        ChangeToState(PlayerMode.Idle);
    }
    public void PlayerGoIdle()
    {
        ChangeToState(PlayerMode.Idle);
    }
    public void PlayerSeeSneakyPerson()
    {
        // Sneaky-person, yes and no notifications are ignored during attack, so the attack runs
        // until its timer or another call ends it.
        if (currentPlayerMode != PlayerMode.Attack)
            ChangeToState(PlayerMode.Attack);
    }
    public void Player_No()
    {
        if (currentPlayerMode != PlayerMode.Attack)
            ChangeToState(PlayerMode.SayNo);
    }
    public void Player_Yes()
    {
        if (currentPlayerMode != PlayerMode.Attack)
            ChangeToState(PlayerMode.SayYes);
    }
    public void PlayerSeeMobile()
    {
        PlayerAnimator.Play("LookMobile");
    }
    public void PlayerDontSeeMobile()
    {
        PlayerAnimator.Play("DontLookMobile");
    }
    public void ChangeToState(PlayerMode state)
    {
        // Calling this with the current mode still runs Exit and then Enter, e.g. an extra
        // PlayerGoIdle replays the idle animation.
        ExitCurrentMode();

        currentPlayerMode = state;

        EnterCurrentMode();
    }
    void GenerateWeapon()
    {
        SeeSneakypersonEffect.SetActive(false);
        PlayerAnimator.Play("Attack");
        // Runs from Invoke; the chosen weapon is kept so Exit_AttackMode can hide it, and
        // WeaponList must not be empty.
        currentItemAtPlayerHands = WeaponList[Random.Range(0, WeaponList.Length)];
        currentItemAtPlayerHands.SetActive(true);
    }
    void Update()
    {
        // Releasing the button goes to Idle from whatever mode is current; if press and release
        // land in one frame, both run in order and it ends in Idle.
        if (Input.GetMouseButtonDown(0))
        {
            ChangeToState(PlayerMode.TerminatorView);
        }
        if (Input.GetMouseButtonUp(0))
        {
            ChangeToState(PlayerMode.Idle);
        }
        // Y lets the guest at the front in, N turns it away.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "Player_Yes");
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "Player_No");
        }

        switch (currentPlayerMode)
        {
            case PlayerMode.Idle:
                Update_IdleMode();
                break;
            case PlayerMode.SayYes:
                Update_SayYesMode();
                break;
            case PlayerMode.SayNo:
                Update_SayNoMode();
                break;
            case PlayerMode.Attack:
                Update_AttackMode();
                break;
            case PlayerMode.TerminatorView:
                Update_TerminatorMode();
                break;
        }
    }

    void Enter_Idle()
    {
        PlayerAnimator.Play("Player_Idle");
    }
    void Update_IdleMode()
    {
        
    }
    void Exit_Idle()
    {
    }

    void Enter_SayYesMode()
    {
        currentSound = SayYesSoundList[Random.Range(0, SayYesSoundList.Length)];
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();
        PlayerAnimator.Play("SayYes");
        SayYesItem.SetActive(true);
    }

    void Update_SayYesMode()
    {
        // Stamps only once a person is seen; ChangeToState runs Exit_SayYesMode, which posts
        // PlayerIsBackToIdle and hides the item, before the flag is cleared.
        if (SeeAPerson)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "StampInTheFace");
            ChangeToState(PlayerMode.Idle);
            SeeAPerson = false;
        }
    }
    void Exit_SayYesMode()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "PlayerIsBackToIdle");
        SayYesItem.SetActive(false);
    }

    void Enter_SayNoMode()
    {
        currentSound = SayNoSoundList[Random.Range(0, SayNoSoundList.Length)];
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();
        PlayerAnimator.Play("SayNo");
    }
    void Update_SayNoMode()
    {
    }
    void Exit_SayNoMode()
    {
    }

    void Enter_AttackMode()
    {
        // Restarts the timer so the full TimeToDeactivateWeapon counts from entry, whatever x-ray
        // left in it.
        counter = 0;
        WeaponAnimator.Play("Fire");
        SeeSneakypersonEffect.SetActive(true);
        currentSound = AttackSoundList[Random.Range(0, AttackSoundList.Length)];
        GetComponent<AudioSource>().clip = currentSound;
        GetComponent<AudioSource>().Play();
        // The weapon appears one second after entering attack, unless the mode ends sooner.
        Invoke("GenerateWeapon", 1);
    }
    void Update_AttackMode()
    {
        // Shares counter with the battery timer; Enter and Exit_AttackMode reset it to 0.
        counter += Time.deltaTime;
        if (counter > TimeToDeactivateWeapon)
            ChangeToState(PlayerMode.Idle);
    }
    void Exit_AttackMode()
    {
        WeaponAnimator.Play("Idle");
        SeeSneakypersonEffect.SetActive(false);
        // Stops a pending weapon from appearing after the mode has ended.
        CancelInvoke("GenerateWeapon");
        counter = 0;
        if (currentItemAtPlayerHands)
        {
            currentItemAtPlayerHands.SetActive(false);
        }
    }

    void Enter_TerminatorMode()
    {
        // Turns x-ray on if the battery is not dead; if the battery is empty but not yet marked
        // dead, it turns it straight back off and marks it dead. The XRaySwich flip sent on that
        // entry is undone by HeadsetIsDead, which is also posted on every later entry.
        PlayerAnimator.Play("TurnOnTerminator");
        NotificationCenter.DefaultCenter.PostNotification(this, "PlayerActivateTerminator");
        if (BatteryIsDead == false)
        {
            currentSound = TurnOnXRaySound[Random.Range(0, TurnOnXRaySound.Length)];
            GetComponent<AudioSource>().clip = currentSound;
            GetComponent<AudioSource>().Play();
            NotificationCenter.DefaultCenter.PostNotification(this, "XRaySwich");
            theTerminatorView.SetActive(true);
            shader1_1.enabled = true;
            shader1_2.enabled = true;
            shader2_1.enabled = true;
            shader2_2.enabled = true;

        }
        if (HeadsetBattery <= 0 && BatteryIsDead == false)
        {
            theTerminatorView.SetActive(false);
            LowBatteryIcon.SetActive(false);
            currentSound = TurnOFFXRaySound[Random.Range(0, TurnOFFXRaySound.Length)];
            GetComponent<AudioSource>().clip = currentSound;
            GetComponent<AudioSource>().Play();
            shader1_1.enabled = false;
            shader1_2.enabled = false;
            shader2_1.enabled = false;
            shader2_2.enabled = false;
            BatteryIsDead = true;
        }
        if (BatteryIsDead)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "HeadsetIsDead");
            NoBatteryIcon.SetActive(true);
        }

    }
    void Update_TerminatorMode()
    {
        if (BatteryIsDead == false)
        {
            // counter is not reset when x-ray ends, so time across separate presses adds up unless
            // an attack resets it.
            counter += Time.deltaTime;
            if (counter > 10)
            {
                HeadsetBattery -= EnergyUseBy10Second;
                HeadsetBatteryImage.fillAmount = HeadsetBattery;
                counter = 0;
            }
            if (HeadsetBattery < 0.3)
            {
                LowBatteryIcon.SetActive(true);
                HeadsetBatteryImage.color = Color.red;
            }
            // Dropping below 0 sends the player to Idle while BatteryIsDead is still false, so
            // Exit_TerminatorMode turns x-ray off normally; the dead flag is set only on the next
            // entry.
            if (HeadsetBattery < 0)
            {
                HeadsetBattery = 0;
                ChangeToState(PlayerMode.Idle);
            }
        }
    }
    void Exit_TerminatorMode()
    {
        // Skipped once dead: the view and filters are already off, and HeadsetIsDead has taken
        // PersonGenerator out of x-ray.
        if (BatteryIsDead == false)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "XRaySwich");
            theTerminatorView.SetActive(false);
            LowBatteryIcon.SetActive(false);
            currentSound = TurnOFFXRaySound[Random.Range(0, TurnOFFXRaySound.Length)];
            GetComponent<AudioSource>().clip = currentSound;
            GetComponent<AudioSource>().Play();
            shader1_1.enabled = false;
            shader1_2.enabled = false;
            shader2_1.enabled = false;
            shader2_2.enabled = false;
        }
        NoBatteryIcon.SetActive(false);
    }

    void ExitCurrentMode()
    {
        // Dispatches on the mode being left; ChangeToState calls this before updating
        // currentPlayerMode.
        switch (currentPlayerMode)
        {
            case PlayerMode.Idle:
                Exit_Idle();
                break;
            case PlayerMode.SayYes:
                Exit_SayYesMode();
                break;
            case PlayerMode.SayNo:
                Exit_SayNoMode();
                break;
            case PlayerMode.Attack:
                Exit_AttackMode();
                break;
            case PlayerMode.TerminatorView:
                Exit_TerminatorMode();
                break;
        }
    }
    void EnterCurrentMode()
    {
        switch (currentPlayerMode)
        {
            case PlayerMode.Idle:
                Enter_Idle();
                break;
            case PlayerMode.SayYes:
                Enter_SayYesMode();
                break;
            case PlayerMode.SayNo:
                Enter_SayNoMode();
                break;
            case PlayerMode.Attack:
                Enter_AttackMode();
                break;
            case PlayerMode.TerminatorView:
                Enter_TerminatorMode();
                break;
        }
    }
}
