using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game through the example's scenes, as the program joins its parts.</summary>
public class ClubTests : SceneTest
{
    public ClubTests()
    {
        Club.Register();
        Host.Load("Club");
    }

    /// <summary>
    /// Only guests tagged Person with a place of zero or more count, so guests walking in or away
    /// are left out.
    /// </summary>
    static List<PersonManager> Line() => Host.Find<PersonManager>().Where(p => p.tag == "Person" && p.PlaceInLine >= 0).OrderBy(p => p.PlaceInLine).ToList();

    [Fact]
    public void GuestsFillTheLineAndAStampedGuestWalksInAsTheLineMovesUp()
    {
        Club.Wait(0.2f);
        QueueManager queue = Host.Find<QueueManager>().Single();
        var guests = Line();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, guests.Select(g => g.PlaceInLine));
        Assert.All(guests, g => Assert.True(g.transform.position == queue.transform.GetChild(g.PlaceInLine).position));
        guests[0].BadPoints = 2;
        Assert.True(queue.isThePersonBad());
        Assert.Equal(2, queue.HowBadIsThisPerson());
        guests[0].BadPoints = 0;
        Assert.False(queue.isThePersonBad());

        NotificationCenter.DefaultCenter.PostNotification(null, "StampInTheFace");
        Assert.True(guests[0].GetComponent<PersonBehive>().StamInTheFaceMark.activeSelf);
        Club.Wait(1.2f);
        Assert.Equal("Entrance", guests[0].TargetName);
        // Once the front guest is stamped, the other four move up one place each, keeping their
        // order.
        Assert.Equal(guests.Skip(1), Line().Take(4));
        Club.Wait(2);
        // A destroyed Unity object compares equal to null, so this checks the guest that walked in
        // was removed.
        Assert.False(guests[0]);
        Assert.True(guests[1].transform.position == queue.transform.GetChild(0).position);
        Assert.Equal(5, Line().Count);
    }

    static string Text(string name) => Host.Find<UnityEngine.UI.Text>().Single(t => t.name == name).text;

    /// <summary>Lets the front guest in or turns it away with the given bad points, once it stands in view.</summary>
    static void Judge(string key, int badPoints)
    {
        Club.Wait(3.5f);
        Line()[0].BadPoints = badPoints;
        Club.Command(key);
    }

    [Fact]
    public void APartyNightMovesTheScoreByTheGuestsAndEndsInTheGoodEnding()
    {
        Club.Command("wait 3.2");
        PartyManager party = Host.Find<PartyManager>().Single();
        Assert.Equal(PartyManager.PartyState.PartyIsOn, party.currentState);
        var first = Line()[0];

        Judge("y", 0);
        Assert.Contains("GameplayScreen, PartyGood, PartyIsOn, GoodGuestIn", Club.Screen());
        Assert.True(first.GetComponent<PersonBehive>().StamInTheFaceMark.activeSelf);
        Club.Wait(1.2f);
        Assert.Equal("Entrance", first.TargetName);
        Judge("y", 3);
        // Letting in a guest with 3 bad points takes the score to 0.75. Turning away one with 2
        // then raises it to 0.9.
        Assert.Equal(0.75f, party.PartyScore, 3);
        Judge("n", 2);
        Assert.Equal(0.9f, party.PartyScore, 3);
        Assert.Equal("1", Text("Good guests"));
        Assert.Equal("1", Text("Bad guests"));
        Assert.Contains("Score 0.90 | Salary 0.90", Club.Screen());

        // Waits until 50 seconds after the load, whatever the judging took. Clock 0.83 here and
        // 0.92 five seconds later match 50 and 55 seconds of a 60-second night.
        Club.Wait(50 - Time.timeSinceLevelLoad);
        Assert.Contains("Clock 0.83 |", Club.Screen());
        Club.Wait(5);
        Assert.Contains("PartyIsEnding", Club.Screen());
        Assert.Contains("Clock 0.92 #FF0000", Club.Screen());
        Club.Wait(8);
        Assert.Contains("PartyOverGood, PartyIsEnding, CameraFadeOut", Club.Screen());
        Club.Wait(5);
        Assert.Equal("GameOver_GoodEnding", Host.loadedScene);
        // Two guests got in, and one of them, the one with 3 bad points, counts as bad.
        Assert.Equal(new[] { 2, 1, 10 }, new[] { "TotalPeopleLetIn", "BadPeoplePermited", "TotalEarnings" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void TheScoreFollowsTheCrowdAndTheGuestsBadnessBothWays()
    {
        Club.Command("wait 3.2");
        PartyManager party = Host.Find<PartyManager>().Single();
        party.IdealNumberOfPeopleInside = 1;
        var scores = new List<float>();
        foreach (var (key, badPoints) in new[] { ("n", 0), ("y", 5), ("n", 4), ("y", 0), ("n", 0) })
        {
            Judge(key, badPoints);
            scores.Add(party.PartyScore);
            // The bad party scene shows exactly when the score is below 0.7, and the good one only
            // otherwise.
            Assert.Equal(party.PartyScore < 0.7f, party.PartyScene_Bad.activeSelf && !party.PartyScene_Good.activeSelf);
        }
        // With one guest inside already ideal, turning away a clean guest costs 0.05 and letting
        // in five bad points drops the score to 0.4. Turning away four bad points lifts it back.
        Assert.Equal(new[] { 0.85f, 0.4f, 0.8f, 0.9f, 0.85f }, scores.Select(f => (float)System.Math.Round(f, 3)));
    }

    /// <summary>The colours of a guest's clothes and body, in renderer and material order.</summary>
    static List<Color> Colours(PersonManager guest) => guest.transform.FindChild("Clothes").GetComponentsInChildren<SkinnedMeshRenderer>()
        .SelectMany(r => r.materials).Concat(guest.transform.FindChild("person").GetComponent<Renderer>().materials.Skip(1)).Select(m => m.color).ToList();

    /// <summary>
    /// A fully opaque body material marks the x-ray look. The normal look must therefore keep alpha
    /// below 1.
    /// </summary>
    static bool InXRay(PersonManager guest) => guest.transform.FindChild("person").GetComponent<Renderer>().material.color.a == 1;

    [Fact]
    public void TheHeadsetShowsSkeletonsAndHiddenItemsAndItsBatteryRunsDown()
    {
        Club.Wait(0.2f);
        var guests = Line();
        var colours = guests.Select(Colours).ToList();
        // Kept from before the x-ray so the skeleton line can be checked to come back unchanged
        // after "r".
        string body = Club.Screen().Split('\n').Single(l => l.StartsWith("Skeleton body:"));
        string seen = Club.Command("x");
        Assert.Contains("TerminatorView, CameraFilters", seen);
        Assert.Matches("front guest: skin #000000, body #000000/#000000/#000000/#000000;.*x-ray: skeleton; hidden_stuff [A-Z]", seen);
        Assert.Contains("Skeleton body: x-ray: skeleton, #000000/#000000/#000000/#000000", seen);
        Assert.All(guests, g => Assert.True(InXRay(g) && Colours(g).All(c => c.ToString() == "#000000")));
        seen = Club.Command("r");
        Assert.DoesNotContain("x-ray:", seen);
        Assert.Contains(body, seen);
        Assert.Equal(colours, guests.Select(Colours));

        Player player = Host.Find<Player>().Single();
        // At 0.4 per 10 seconds a full battery reads 0.60 after 10 s and 0.20 after 20 s, and is
        // empty after 30 s, which drops the guard back to Idle.
        player.EnergyUseBy10Second = 0.4f;
        Club.Command("x");
        Club.Wait(10.1f);
        Assert.Contains("Battery 0.60" + System.Environment.NewLine, Club.Screen());
        Club.Wait(10);
        Assert.Contains("Battery 0.20 #FF0000", Club.Screen());
        Assert.True(player.LowBatteryIcon.activeSelf);
        Club.Wait(10);
        Assert.Equal(Player.PlayerMode.Idle, player.currentPlayerMode);
        Assert.Equal(colours, guests.Select(Colours));
        Club.Command("r");
        // With an empty battery, "x" shows the no-battery icon instead of entering the x-ray.
        seen = Club.Command("x");
        Assert.Contains("NoBatteryIcon", seen);
        Assert.DoesNotContain("TerminatorView", seen);
        Assert.All(guests, g => Assert.False(InXRay(g)));
    }

    [Fact]
    public void GuestsAreMadeAnewWithBadPointsFromWhatTheyCarryAndSFlipsTheXRay()
    {
        Club.Wait(0.2f);
        for (int i = 0; i < 10; i++)
        {
            Club.Command("space");
            foreach (PersonManager guest in Line())
            {
                int Worn(string group) => guest.GetComponentsInChildren<Transform>().Count(t => t.parent && t.parent.name == group);
                // A guest's bad points are its visible plus hidden items minus its good ones, and
                // this holds for every newly made line.
                Assert.Equal(Worn("visible_stuff") + Worn("hidden_stuff") - Worn("Good_stuff"), guest.BadPoints);
                // Every guest wears exactly one shirt, one pair of pants and one pair of eyes.
                Assert.Equal(3, Worn("Shirt") + Worn("Pants") + Worn("Eyes"));
            }
        }

        var old = Line().SelectMany(Colours).ToList();
        Club.Command("s");
        Club.Command("space");
        Assert.All(Line(), g => Assert.True(InXRay(g) && Colours(g).All(c => c.ToString() == "#000000")));
        Club.Command("s");
        Assert.All(Line(), g => Assert.False(InXRay(g)));
        // After "s" and "space" the new guests share no colour with the old ones, so each line is
        // made anew and not only recoloured.
        Assert.Empty(Line().SelectMany(Colours).Intersect(old));
    }

    [Fact]
    public void ASneakyGuestWalksThePathAndThreeHitsSendItBackAndAway()
    {
        Club.Wait(15.2f);
        QueueManager queue = Host.Find<QueueManager>().Single();
        PersonManager sneaky = Host.Find<PersonManager>().Single(p => p.personType == PersonManager.PersonType.Sneaky);
        // The sneaky guest copies the four points of the queue's sneaky path, in order.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => queue.SneakyPath.GetChild(i).position), sneaky.SneakyPaths.Cast<Vector3>());
        Club.Wait(1.8f);
        Assert.True(sneaky.transform.position == queue.SneakyPath.GetChild(1).position);
        Assert.Equal("Stop", sneaky.GetComponent<Animator>().state);

        // A weapon that shows once the guard looks away lands on the front guest.
        PersonBehive front = Line()[0].GetComponent<PersonBehive>();
        Club.Command("look path");
        Club.Wait(0.5f);
        Club.Command("look front");
        Club.Wait(0.6f);
        Assert.Equal(PersonBehive.PersonMode.Hit, front.currentPersonMode);
        Assert.Contains("Guest Hit, sound ouch", Club.Screen());
        Assert.Equal(100, sneaky.HP);
        Club.Wait(0.5f);

        // Leaving the attack for the x-ray before the weapon shows keeps it away.
        Player player = Host.Find<Player>().Single();
        Club.Command("look path");
        Club.Wait(0.5f);
        Club.Command("x");
        Club.Wait(0.6f);
        Club.Command("r");
        Assert.DoesNotContain(player.WeaponList, w => w.activeSelf);
        Assert.Equal(100, sneaky.HP);
        Club.Command("look sky");

        for (int hit = 1; hit <= 3; hit++)
        {
            Assert.Contains("SeeSneakyEffect", Club.Command("look path"));
            Assert.Equal(Player.PlayerMode.Attack, player.currentPlayerMode);
            Club.Wait(1.1f);
            Assert.Single(player.WeaponList, w => w.activeSelf);
            // Each hit takes 35 HP: 65, 30, then 0 rather than -5. Only the third hit makes the
            // guest run away.
            Assert.Equal(System.Math.Max(0, 100 - 35 * hit), sneaky.HP);
            Assert.Equal(hit == 3, sneaky.GetComponent<Animator>().state == "RunAway");
            Club.Wait(0.5f);
            Club.Command("look sky");
        }
        Club.Wait(6);
        // Six seconds after the third hit the sneaky guest has left and been destroyed.
        Assert.False(sneaky);
    }

    [Fact]
    public void TheEndingShowsTheTotalsKeepsTheBestAndEscapeReturnsToTheClub()
    {
        PlayerPrefs.SetInt("TotalPeopleLetIn", 4);
        PlayerPrefs.SetInt("BadPeoplePermited", 1);
        PlayerPrefs.SetInt("TotalEarnings", 30);
        Host.Load("GameOver_BadEnding");
        Club.Wait(0.1f);
        // Best earnings is the highest total seen. A later night of 10 keeps 30.
        Assert.Equal(new[] { "4", "1", "30", "30" }, new[] { "People let in", "Bad people let in", "Earnings", "Best earnings ever" }.Select(Text));

        PlayerPrefs.SetInt("TotalEarnings", 10);
        Host.Load("GameOver_GoodEnding");
        Club.Wait(0.1f);
        Assert.Equal("10", Text("Earnings"));
        Assert.Equal("30", Text("Best earnings ever"));

        Club.Command("esc");
        Assert.Equal("Club", Host.loadedScene);
    }

    [Fact]
    public void TheDoorOpensForEachGuestStaysOpenAfterAGoodEndAndBlowsUpAfterABadOne()
    {
        Judge("y", 0);
        Club.Wait(1.5f);
        // The door creaks and the mix switches before the door animates, and music starts last.
        Assert.Equal(new[] { "sound door creak", "mix door open", "Door DoorOpen", "sound happy music" }, Host.Played.SkipWhile(p => p != "sound door creak").Take(4));
        Club.Wait(2);
        Assert.Equal(new[] { "Door DoorClose", "mix door closed" }, Host.Played.SkipWhile(p => p != "Door DoorClose").Take(2));

        // A score of zero ends the night bad within a frame.
        Host.Find<PartyManager>().Single().PartyScore = 0;
        Club.Wait(0.1f);
        Assert.Contains("PartyOverBad", Club.Screen());
        string seen = Club.Command("look door");
        Assert.Contains("DoorExplosion", seen);
        Assert.Contains("sound boom, Door DoorExplode", seen);

        Host.Load("Club");
        // 64 seconds outlast the night at the starting score, so it ends good and the door stays
        // open with its collider off.
        Club.Wait(64);
        Assert.Equal("DoorStayOpen", Host.Find<DoorEnter>().Single().GetComponent<Animator>().state);
        Assert.False(Host.Find<DoorEnter>().Single().GetComponent<Collider>().enabled);
    }
}

public class Listener : MonoBehaviour
{
    public List<string> heard = new List<string>();

    /// <summary>
    /// Adds an observer and posts while a post is still being delivered, so the center must allow
    /// both during delivery.
    /// </summary>
    void Ping()
    {
        heard.Add("Ping");
        NotificationCenter.DefaultCenter.AddObserver(this, "Pong");
        NotificationCenter.DefaultCenter.PostNotification(this, "Pong");
    }

    void Pong() => heard.Add("Pong");
}

public class NotificationTests : SceneTest
{
    [Fact]
    public void PostsReachLiveObserversAndSurviveHandlersThatPostAndALevelLoad()
    {
        Listener kept = new GameObject("Kept").AddComponent<Listener>(), gone = new GameObject("Gone").AddComponent<Listener>();
        NotificationCenter center = NotificationCenter.DefaultCenter;
        center.AddObserver(kept, "Ping");
        center.AddObserver(gone, "Ping");
        // Destroyed a frame before the post, so the post must skip the observer that is gone.
        Object.Destroy(gone.gameObject);
        Host.Frame(0.05f);

        center.PostNotification(null, "Ping");
        Assert.Equal(new[] { "Ping", "Pong" }, kept.heard);
        Assert.Empty(gone.heard);

        Host.Scenes["Next"] = () => { };
        Host.Load("Next");
        // The center belongs to the loaded level, so the load destroys it and DefaultCenter makes
        // a fresh one.
        Assert.False(center);
        Assert.True(NotificationCenter.DefaultCenter);
        Assert.NotSame(center, NotificationCenter.DefaultCenter);
    }
}
