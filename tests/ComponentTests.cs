/*
 * Exercises each game component on its own. Every test builds a small scene through Host.Build or
 * a registered scene, advances time with Run or Host.Frame in 0.05-second frames, and then asserts
 * on active flags, animator states, positions and the Host.Played log. Timers are checked just
 * before and just after their thresholds, so the frame counts matter. Notifications and clicks are
 * asserted with no frame run after them, so their effects are expected at once. All tests share
 * the static Host, which SceneTest resets before each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The single components, each in a scene of the stand-in engine.</summary>
public class ComponentTests : SceneTest
{
    /// <summary>
    /// A guest with 0.2 s of patience walks on MoveInQueue, and 1.1 s later it is back in Idle mode
    /// playing the restless TapFoot state instead of Idle. A Weapon-tagged collider overlapping the
    /// guest then plays Hit and sets the hit clip, and 2.1 s later the guest is Idle again.
    /// </summary>
    [Fact]
    public void WaitingGuestTurnsRestlessAndAWeaponHitEndsInIdle()
    {
        PersonBehive guest = null;
        GameObject weapon = null;
        Host.Build(() =>
        {
            GameObject g = Make("Guest");
            g.AddComponent<PersonManager>();
            g.AddComponent<Animator>().events.Add(("Hit", "AnimationPlaySound", "Hit"));
            g.AddComponent<AudioSource>();
            guest = Add<PersonBehive>(g, 1);
            // With only one clip in the list, whichever clip gets picked must be ouch, so the
            // audio assertion does not depend on the choice.
            guest.HitSoundList = new[] { new AudioClip("ouch") };
            guest.StamInTheFaceMark = Make("Mark", g.transform);
            guest.IddleAnimationList = new[] { "Idle" };
            guest.UnpatientAnimationList = new[] { "TapFoot" };
            // The bat starts 5 units away, so the two size-1 colliders don't touch until the bat
            // is moved to the origin.
            weapon = Make("Bat", x: 5);
            Add<Rigidbody>(weapon, 1, tag: "Weapon");
        });
        Run(0.1f);
        Assert.Equal("Idle", guest.GetComponent<Animator>().state);

        // A 0.2 s patience is far shorter than the 1.1 s run below, so the guest is expected to
        // have turned restless by then.
        guest.Patience = 0.2f;
        Run(0.1f);
        // The walk state is asserted right after the post with no frame in between, so the guest
        // must react inside the notification itself.
        NotificationCenter.DefaultCenter.PostNotification(null, "MoveInQueue");
        Assert.Equal("Walk", guest.GetComponent<Animator>().state);
        Run(1.1f);
        Assert.Equal(PersonBehive.PersonMode.Idle, guest.currentPersonMode);
        Assert.Equal("TapFoot", guest.GetComponent<Animator>().state);

        // Moving the bat onto the guest makes the two size-1 colliders overlap, and that overlap
        // is the hit.
        weapon.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.Equal("Hit", guest.GetComponent<Animator>().state);
        Assert.Equal("ouch", guest.GetComponent<AudioSource>().clip.name);
        Run(2.1f);
        Assert.Equal(PersonBehive.PersonMode.Idle, guest.currentPersonMode);
    }

    /// <summary>
    /// Three spawned walkers move between child A at x 0 and child B at x 10. For 100 frames each
    /// must keep the z of its first path point, stay within x 0..10 and reverse direction at least
    /// once, and all three must use different lanes.
    /// </summary>
    [Fact]
    public void PedestriansWalkTheirOwnLaneBackAndForth()
    {
        Host.Build(() =>
        {
            GameObject street = Make("Street");
            Make("A", street.transform, 0, 0);
            Make("B", street.transform, 10, 0);
            GameObject prefabs = Make("Prefabs");
            // The prefab sits under an inactive parent, and the count of three below shows that
            // the prefab itself is not found as a walker.
            prefabs.SetActive(false);
            PeopleSpawner spawner = street.AddComponent<PeopleSpawner>();
            spawner.PersonPrefab = Make("Walker", prefabs.transform);
            spawner.PersonPrefab.AddComponent<PersonManager>();
            spawner.AmountOfPeopleToSpawn = 3;
            spawner.OffsetZ = new Vector2(-3, 3);
        });
        Run(0.1f);
        var walkers = Host.Find<PersonManager>();
        Assert.Equal(3, walkers.Count);
        var turns = new int[3];
        var last = walkers.Select(w => w.transform.position.x).ToArray();
        var step = new float[3];
        for (int frame = 0; frame < 100; frame++)
        {
            Host.Frame(0.05f);
            for (int i = 0; i < 3; i++)
            {
                // A turn counts when this frame's x step has the opposite sign to the last nonzero
                // step. A zero step keeps the old step, so a pause does not reset it, and the
                // first move never counts because step starts at 0. For example, steps of +0.1, 0
                // and -0.1 give one turn.
                float d = walkers[i].transform.position.x - last[i];
                turns[i] += d * step[i] < 0 ? 1 : 0;
                step[i] = d == 0 ? step[i] : d;
                last[i] = walkers[i].transform.position.x;
                Assert.Equal(walkers[i].Paths[0].z, walkers[i].transform.position.z, 3);
                Assert.InRange(walkers[i].transform.position.x, 0, 10);
            }
        }
        Assert.All(turns, t => Assert.True(t >= 1));
        Assert.Equal(3, walkers.Select(w => w.Paths[0].z).Distinct().Count());
    }

    /// <summary>
    /// The start screen shows for TimeAtStart of 1 s before Gameplay. GameComplete and GameOver
    /// each show their screen for 2 s and then return straight to Gameplay without the start
    /// screen.
    /// </summary>
    [Fact]
    public void ScreensFollowTheirTimersAndGameOverPlaysAgain()
    {
        GameControllerRealWorld game = null;
        Host.Build(() =>
        {
            game = Make("Game").AddComponent<GameControllerRealWorld>();
            game.GameStartScene = Make("Start");
            game.GameplayScene = Make("Play");
            game.GameCompleteScene = Make("Complete");
            game.GameOverScene = Make("Over");
            game.TimedStart = true;
            game.TimeAtStart = 1;
            game.TimeAtGameCompleteScene = game.TimeAtGameOverScene = 2;
        });
        // 10 frames is still under the 1 s start timer, and the next Run(1) brings the total to
        // 1.5 s.
        Run(0.5f);
        Assert.True(game.GameStartScene.activeSelf);
        Assert.False(game.GameplayScene.activeSelf);
        Run(1);
        Assert.Equal(GameControllerRealWorld.GameState.Gameplay, game.currentScreen);
        Assert.True(game.GameplayScene.activeSelf && !game.GameStartScene.activeSelf);

        // The complete screen is asserted with no frame run, so the switch happens during the
        // post.
        NotificationCenter.DefaultCenter.PostNotification(null, "GameComplete");
        Assert.True(game.GameCompleteScene.activeSelf && !game.GameplayScene.activeSelf);
        // 2.2 s is 44 frames, just past the 2 s timer.
        Run(2.2f);
        Assert.Equal(GameControllerRealWorld.GameState.Gameplay, game.currentScreen);

        NotificationCenter.DefaultCenter.PostNotification(null, "GameOver");
        // After 1 s the over screen is still up, and 1.2 s more makes 2.2 s, past the 2 s timer.
        Run(1);
        Assert.True(game.GameOverScene.activeSelf);
        Run(1.2f);
        Assert.Equal(GameControllerRealWorld.GameState.Gameplay, game.currentScreen);
        Assert.False(game.GameOverScene.activeSelf || game.GameStartScene.activeSelf);
    }

    /// <summary>
    /// A score set in the Club scene must survive loading Ending. Exactly one PartyScoreSave must
    /// remain holding 0.4, and the static Default must report the same score.
    /// </summary>
    [Fact]
    public void PartyScoreOutlivesALevelLoad()
    {
        PartyManager manager = null;
        // Scenes are builder delegates keyed by name, and loading a name is expected to run its
        // builder.
        Host.Scenes["Club"] = () =>
        {
            GameObject save = Make("Score Save");
            save.AddComponent<PartyScoreSave>();
            // The manager is a child of the save object, the object that is expected to outlive
            // the load.
            manager = Make("Party", save.transform).AddComponent<PartyManager>();
            // One shared object fills all four scene slots, because only the score is under test.
            manager.PartyScene_Start = manager.PartyScene_IsOn = manager.PartyScene_Over_Good = manager.PartyScene_Over_Bad = Make("Scene");
        };
        Host.Scenes["Ending"] = () => Make("Ending");
        Host.Load("Club");
        Run(0.1f);
        manager.PartyScore = 0.4f;
        Application.LoadLevel("Ending");
        Run(0.1f);

        Assert.Equal("Ending", Host.loadedScene);
        Assert.Equal(0.4f, PartyScoreSave.Default.PartyScore);
        // Assert.Single also fails if the load left a second save behind.
        Assert.Equal(0.4f, Assert.Single(Host.Find<PartyScoreSave>()).PartyScore);
    }

    /// <summary>
    /// The trigger collider tagged PlayerLooker acts as the gaze. Overlapping the lamp swaps in its
    /// lit copy and turns on the player's effect, and staying for 1 s grabs the lamp. Overlapping
    /// the poster lights it, and leaving restores its original look.
    /// </summary>
    [Fact]
    public void LookingSelectsGrabsAndShowsTheViewEffect()
    {
        GameObject looker = null, lamp = null, poster = null, hand = null;
        Player player = null;
        Host.Build(() =>
        {
            player = Make("Guard").AddComponent<Player>();
            player.SeeObjectEffect = Make("Effect");
            player.SeeObjectEffect.SetActive(false);
            looker = Make("View", x: -10);
            Add<PlayerLooker>(looker, 1, true, "PlayerLooker");
            lamp = Make("Lamp", x: 5);
            InteractObject grab = Add<InteractObject>(lamp, 1, tag: "InteractiveObject");
            grab.OrigianlObject = Make("Lamp", lamp.transform);
            grab.SelectedObject = Make("Lamp lit", lamp.transform);
            grab.SelectedObject.SetActive(false);
            hand = Make("Lamp in hand");
            hand.SetActive(false);
            grab.ObjectOnPlayerIshandToActivate = new[] { hand };
            grab.timeToGrabObjt = 1;
            poster = Make("Poster", x: -5);
            ActivateWithView view = Add<ActivateWithView>(poster, 1);
            view.Original = Make("Poster", poster.transform);
            view.Selected = Make("Poster lit", poster.transform);
        });
        InteractObject lampObject = lamp.GetComponent<InteractObject>();
        ActivateWithView posterView = poster.GetComponent<ActivateWithView>();
        Run(0.1f);

        // Teleporting the looker onto the lamp starts the overlap, and selection plus the effect
        // are expected two frames later.
        looker.transform.position = lamp.transform.position;
        Run(0.1f);
        Assert.True(lampObject.SelectedObject.activeSelf && !lampObject.OrigianlObject.activeSelf);
        Assert.True(player.SeeObjectEffect.activeSelf);
        // Twenty more frames carry the overlap past timeToGrabObjt of 1 s. The hand object must
        // turn on, and the lamp's lit copy and collider must be off.
        Run(1);
        Assert.True(hand.activeSelf);
        Assert.False(lampObject.SelectedObject.activeSelf || lamp.GetComponent<Collider>().enabled);

        looker.transform.position = poster.transform.position;
        Run(0.1f);
        Assert.True(posterView.Selected.activeSelf && !posterView.Original.activeSelf);
        // Moving back to x -10 ends the overlap, so the poster must show its original again.
        looker.transform.position = new Vector3(-10, 0, 0);
        Run(0.1f);
        Assert.True(posterView.Original.activeSelf && !posterView.Selected.activeSelf);
    }

    [Fact]
    public void ScenesLoadOnEnableAndOnEscapeAndTheGameQuits()
    {
        Host.Scenes["Menu"] = () => Make("Menu").AddComponent<EscapeLoadScene>().nameOfLevelToLoad = "Intro";
        Host.Scenes["Intro"] = () => Make("Intro").AddComponent<JustLoadScene>().NextlevelName = "Credits";
        Host.Scenes["Credits"] = () => Make("Credits").AddComponent<ExitGame>();
        Host.Load("Menu");
        Run(0.5f);
        Assert.Equal("Menu", Host.loadedScene);

        // Escape is held for exactly one frame. Intro is loaded by the end of that frame, and one
        // more frame both reaches Credits and quits.
        Input.Press(KeyCode.Escape);
        Host.Frame(0.05f);
        Input.Release(KeyCode.Escape);
        Assert.Equal("Intro", Host.loadedScene);
        Host.Frame(0.05f);
        Assert.Equal("Credits", Host.loadedScene);
        Assert.True(Host.quit);
    }

    /// <summary>
    /// The Now component swaps a and b before any frame runs. The timed switch and the
    /// self-deactivation both fire at 1 s, so neither has happened at 0.6 s and both have by 1.2 s.
    /// Frames advance every 0.5 s: F1 at 0.5, F2 at 1.0, and back to F0 at 1.5, which is still
    /// shown at 1.7.
    /// </summary>
    [Fact]
    public void ObjectsSwitchAtOnceOrLaterAndAnimateFrameByFrame()
    {
        GameObject a = null, b = null, c = null, d = null, self = null;
        MyAnimationFrame frames = null;
        Host.Build(() =>
        {
            a = Make("A");
            b = Make("B");
            b.SetActive(false);
            Activate_and_Deactivate_GameObj now = Make("Now").AddComponent<Activate_and_Deactivate_GameObj>();
            now.ActivateThisObj = new[] { b };
            now.DeactivateThisObj = new[] { a };
            c = Make("C");
            d = Make("D");
            d.SetActive(false);
            Activate_and_Deactivate_GameObj later = Make("Later").AddComponent<Activate_and_Deactivate_GameObj>();
            later.ActivateThisObj = new[] { d };
            later.DeactivateThisObj = new[] { c };
            later.HasTimeToDeactivate = true;
            later.TimeToActivatemyself = 1;
            self = Make("Self");
            self.AddComponent<DeactivateMySelf>().TimeToDeactivate = 1;
            frames = Make("Frames").AddComponent<MyAnimationFrame>();
            frames.frameToPlay = new[] { Make("F0"), Make("F1"), Make("F2") };
            frames.frameToPlay[1].SetActive(false);
            frames.frameToPlay[2].SetActive(false);
            frames.timebetweenframe = 0.5f;
        });
        Assert.True(b.activeSelf && !a.activeSelf);
        Run(0.6f);
        Assert.True(c.activeSelf && !d.activeSelf && self.activeSelf);
        Assert.Equal(new[] { false, true, false }, frames.frameToPlay.Select(f => f.activeSelf));
        Run(0.6f);
        Assert.True(d.activeSelf && !c.activeSelf && !self.activeSelf);
        Run(0.5f);
        Assert.Equal(new[] { true, false, false }, frames.frameToPlay.Select(f => f.activeSelf));
    }

    /// <summary>
    /// The candle's green stays within 0.7..1 but keeps changing. The cookies alternate every
    /// second: A at 0.1 s, B at 1.1 s, A at 2.1 s. The fan turns 90 degrees per second, and the
    /// follower copies only its yaw while keeping x at 10. The glider reaches its target, then does
    /// not move during the second after the target jumps to x 8.
    /// </summary>
    [Fact]
    public void LightsFlickerAndCycleWhileThingsTurnAndGlide()
    {
        Light candle = null, cookies = null;
        Transform spinner = null, follower = null, glider = null, target = null;
        Host.Build(() =>
        {
            candle = Make("Candle").AddComponent<Light>();
            candle.gameObject.AddComponent<CandleLight>();
            cookies = Make("Lamp").AddComponent<Light>();
            CycleCookiesTimer cycle = cookies.gameObject.AddComponent<CycleCookiesTimer>();
            cycle.cookies = new[] { new Cubemap { name = "A" }, new Cubemap { name = "B" } };
            cycle.interval = 1;
            spinner = Make("Fan").transform;
            spinner.gameObject.AddComponent<Rotate>().speed = 90;
            follower = Make("Follower").transform;
            follower.eulerAngles = new Vector3(10, 0, 0);
            follower.gameObject.AddComponent<FollowRotation>().ObjectToFollowOnYAxis = spinner;
            target = Make("Goal", x: 4).transform;
            glider = Make("Glider").transform;
            glider.gameObject.AddComponent<MoveToAPoint>().target = target;
        });
        Run(0.1f);
        Assert.Equal("A", cookies.cookie.name);
        // Ten samples are taken 0.1 s apart, and more than two distinct values shows the color
        // keeps changing rather than settling.
        var greens = Enumerable.Range(0, 10).Select(i => { Run(0.1f); return candle.color.g; }).ToList();
        Assert.All(greens, g => Assert.InRange(g, 0.7f, 1f));
        Assert.True(greens.Distinct().Count() > 2);
        Assert.Equal("B", cookies.cookie.name);
        Run(1);
        Assert.Equal("A", cookies.cookie.name);
        // Zero decimal places tolerates rounding error in the accumulated angle.
        Assert.Equal(90 * Time.time % 360, spinner.eulerAngles.y, 0);
        Assert.Equal(new Vector3(10, spinner.eulerAngles.y, 0), follower.eulerAngles);
        Run(3);
        Assert.True(glider.position == target.position);
        target.position = new Vector3(8, 0, 0);
        Run(1);
        Assert.Equal(4, glider.position.x, 3);
    }

    /// <summary>
    /// The timer fires first after its 1 s delay and then every 2 s: nothing at 0.9 s, one play at
    /// 1.1 s, two by 3.1 s. Clicks play at once. The particle object plays both its particles and
    /// its clip, while the bell plays only its sound.
    /// </summary>
    [Fact]
    public void ParticlesAndSoundsPlayOnATimerOrAClick()
    {
        ParticleSystem timed = null, touched = null;
        GameObject speaker = null;
        Host.Build(() =>
        {
            timed = Make("Fountain").AddComponent<ParticleSystem>();
            TriggerParticlesTimer timer = timed.gameObject.AddComponent<TriggerParticlesTimer>();
            timer.delay = 1;
            timer.interval = 2;
            touched = Make("Confetti").AddComponent<ParticleSystem>();
            touched.gameObject.AddComponent<AudioSource>().clip = new AudioClip("pop");
            touched.gameObject.AddComponent<TriggerParticlesTouch>();
            speaker = Make("Bell");
            speaker.AddComponent<AudioSource>().clip = new AudioClip("ding");
            speaker.AddComponent<TriggerSoundTouch>();
        });
        Run(0.9f);
        Assert.Empty(Host.Played);
        Run(0.2f);
        Assert.Equal(new[] { "Fountain particles" }, Host.Played);
        Run(2);
        Assert.Equal(2, Host.Played.Count);

        // Clearing the log keeps the click results apart from the timer plays.
        Host.Played.Clear();
        Host.Click(touched.gameObject);
        Host.Click(speaker);
        Assert.Equal(new[] { "Confetti particles", "sound pop", "sound ding" }, Host.Played);
    }

    /// <summary>
    /// Yaw 90 is expected to move the bullet toward negative z, onto the wall at z -5. Yaw -90
    /// sends the stray away from the wall, so it lasts until its 3 s lifeTime.
    /// </summary>
    [Fact]
    public void AShotFliesRightHitsAndShowsItsEffectsForASecond()
    {
        Bullet bullet = null, stray = null;
        Host.Build(() =>
        {
            GameObject prefabs = Make("Prefabs");
            prefabs.SetActive(false);
            GameObject shot = Make("Shot", prefabs.transform), hit = Make("Hit", prefabs.transform);
            shot.AddComponent<ParticleSystem>();
            hit.AddComponent<ParticleSystem>();
            Bullet Fire(float x, float yaw)
            {
                GameObject b = Make("Bullet", x: x);
                b.transform.eulerAngles = new Vector3(0, yaw, 0);
                Bullet fired = Add<Bullet>(b, 0.2f);
                b.AddComponent<Rigidbody>();
                fired.MovementSpeed = 10;
                fired.lifeTime = 3;
                fired.ShootEffectPrefab = shot;
                fired.HitTargetPrefab = hit;
                return fired;
            }
            bullet = Fire(0, 90);
            stray = Fire(5, -90);
            Add<Rigidbody>(Make("Wall", z: -5), 1);
        });
        // At speed 10, 0.2 s covers about 2 units, so z below -0.5 shows forward motion along the
        // facing while x stays 0.
        Run(0.2f);
        Assert.True(bullet.transform.position.z < -0.5f);
        Assert.Equal(0, bullet.transform.position.x, 3);
        // By 0.6 s the bullet has struck the wall and been destroyed, and a destroyed object
        // compares false. The two particle systems are the shot and hit effects, since the prefabs
        // under the inactive parent are not counted.
        Run(0.4f);
        Assert.Equal(2, Host.Find<ParticleSystem>().Count);
        Assert.False(bullet);
        // At 1.7 s both effects are gone, while the stray, fired at the same moment, is still
        // alive. By 3.7 s it has outlived its lifeTime.
        Run(1.1f);
        Assert.Empty(Host.Find<ParticleSystem>());
        Assert.True(stray);
        Run(2);
        Assert.False(stray);
    }

    /// <summary>
    /// Path points P0..P2 get cubes in green, yellow and red for first, middle and last. Entrance
    /// gets a green cube and Exit a red one. Each path point draws a line back to its predecessor,
    /// and Entrance and Exit each draw a line to the first point.
    /// </summary>
    [Fact]
    public void PathGizmoDrawsStartLastPlaceExitAndEntrance()
    {
        Host.Build(() =>
        {
            GameObject line = Make("Line");
            line.AddComponent<LinePointGizmo>();
            Make("P0", line.transform, 0);
            Make("P1", line.transform, 2);
            Make("P2", line.transform, 4);
            Make("Entrance", line.transform, 0, 5);
            Make("Exit", line.transform, 0, -5);
        });
        Host.DrawGizmos();

        var cubes = Gizmos.Drawn.Where(d => d.shape == "cube").Select(d => (d.from.x, d.from.z, d.color.ToString()));
        Assert.Equal(new[] { (0f, 0f, "#00FF00"), (2f, 0f, "#FFEA04"), (4f, 0f, "#FF0000"), (0f, 5f, "#00FF00"), (0f, -5f, "#FF0000") }, cubes);
        // Each line tuple holds the drawing point first and the point it links back to second.
        var lines = Gizmos.Drawn.Where(d => d.shape == "line").Select(d => (d.from.x, d.from.z, d.to.x, d.to.z));
        Assert.Equal(new[] { (2f, 0f, 0f, 0f), (4f, 0f, 2f, 0f), (0f, 5f, 0f, 0f), (0f, -5f, 0f, 0f) }, lines);
    }
}
