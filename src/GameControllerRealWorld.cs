/*
 * Runs a four-state screen machine that shows one scene object per state. ChangeToState always
 * runs the old state's exit step, then the new state's enter step, and Update dispatches per-frame
 * work based on currentScreen. GameStart can advance on a timer. GameComplete and GameOver
 * notifications jump to their screens, which then time out back into Gameplay.
 */
using UnityEngine;

public class GameControllerRealWorld : MonoBehaviour {

    public GameObject GameOverScene;
    public GameObject GameStartScene;
    public GameObject GameplayScene;
    public GameObject GameCompleteScene;

    float counter;
    public float TimeAtGameOverScene;
    public float TimeAtGameCompleteScene;
    public float TimeAtStart;
    public bool TimedStart;

    public enum GameState
    {

        GameStart,
        Gameplay,
        GameComplete,
        GameOver

    }

    /// <summary>
    /// Being public, this can be set in the inspector; Start's reset exits whatever state it holds
    /// before entering GameStart.
    /// </summary>
    public GameState currentScreen;

    // Use this for initialization
    void Start()
    {

        ResetGame();

        NotificationCenter.DefaultCenter.AddObserver(this, "GameComplete");

        NotificationCenter.DefaultCenter.AddObserver(this, "GameOver");
    }

    void Reload()
    {

        ResetGame();

    }

    void ResetGame()
    {
        counter = 0;

        // Hiding every scene first matters because the exit step run by ChangeToState hides only
        // its own scene.
        DeactivateAll();


        ChangeToState(GameState.GameStart);

    }

    void DeactivateAll()
    {

        GameOverScene.SetActive(false);
        GameStartScene.SetActive(false);
        GameplayScene.SetActive(false);
        GameCompleteScene.SetActive(false);
    }

    void Update()
    {
        switch (currentScreen)
        {
            case GameState.GameOver:

                Update_GameOver();
                break;
            case GameState.Gameplay:

                Update_Gameplay();
                break;
            case GameState.GameStart:

                Update_GameStart();
                break;
            case GameState.GameComplete:

                Update_GameComplete();
                break;

        }
    }

    /// <summary>
    /// The exit step must run while currentScreen still holds the old state, because
    /// ExitCurrentMode switches on it.
    /// </summary>
    public void ChangeToState(GameState state)
    {
        ExitCurrentMode();

        currentScreen = state;

        EnterCurrentMode();
    }

    void GameComplete()
    {

        ChangeToState(GameState.GameComplete);


    }

    void GameOver()
    {

        ChangeToState(GameState.GameOver);

    }

    void Enter_GameStart()
    {

        GameStartScene.SetActive(true);

    }

    void Update_GameStart()
    {
        counter += Time.deltaTime;

        // Without TimedStart this method never leaves GameStart; only a GameComplete or GameOver
        // notification can.
        if (TimedStart)
        {
            if (counter > TimeAtStart)
            {
               ChangeToState(GameState.Gameplay);
            }
        }
    }

    void Exit_GameStart()
    {
        GameStartScene.SetActive(false);
        counter = 0;
    }

    void Enter_Gameplay()
    {
        // Both notifications are posted on every entry into Gameplay, including after each
        // game-over and game-complete screen.
        NotificationCenter.DefaultCenter.PostNotification(this, "RealWorld_Gameplay");
        NotificationCenter.DefaultCenter.PostNotification(this, "PlayerCompleteTutorial");
        GameplayScene.SetActive(true);
    }

    void Update_Gameplay()
    {

    }

    void Exit_Gameplay()
    {
        counter = 0;
        GameplayScene.SetActive(false);
    }

    void Enter_GameOver()
    {
        GameOverScene.SetActive(true);
    }

    void Update_GameOver()
    {

        counter += Time.deltaTime;

        // With TimeAtGameOverScene at 3, the screen lasts until the first frame where the summed
        // deltaTime exceeds 3 seconds.
        if (counter > TimeAtGameOverScene)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "GameReset");
            // Reload exits GameOver and enters GameStart, and the next line leaves GameStart for
            // Gameplay in the same frame, so the start scene is shown and hidden again at once.
            Reload();
            ChangeToState(GameState.Gameplay);

        }
    }

    void Exit_GameOver()
    {
        counter = 0;
        GameOverScene.SetActive(false);

    }

    void Enter_GameComplete()
    {

        GameCompleteScene.SetActive(true);
    }

    void Update_GameComplete()
    {
        counter += Time.deltaTime;

        if (counter > TimeAtGameCompleteScene)
        {
            // GameComplete returns straight to Gameplay, without the GameReset notification and
            // reset that GameOver performs.
            ChangeToState(GameState.Gameplay);

        }
    }

    void Exit_GameComplete()
    {

        GameCompleteScene.SetActive(false);

        counter = 0;

    }

    void EnterCurrentMode()
    {
        switch (currentScreen)
        {
            case GameState.GameOver:

                Enter_GameOver();
                break;
            case GameState.Gameplay:

                Enter_Gameplay();
                break;
            case GameState.GameStart:

                Enter_GameStart();
                break;
            case GameState.GameComplete:

                Enter_GameComplete();
                break;

        }
    }

    void ExitCurrentMode()
    {
        switch (currentScreen)
        {
            case GameState.GameOver:

                Exit_GameOver();
                break;
            case GameState.Gameplay:

                Exit_Gameplay();
                break;
            case GameState.GameStart:

                Exit_GameStart();
                break;
            case GameState.GameComplete:

                Exit_GameComplete();
                break;
        }
    }
}
