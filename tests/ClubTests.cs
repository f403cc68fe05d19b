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
        Assert.Equal(guests.Skip(1), Line().Take(4));
        Club.Wait(2);
        Assert.False(guests[0]);
        Assert.True(guests[1].transform.position == queue.transform.GetChild(0).position);
        Assert.Equal(5, Line().Count);
    }
}

public class Listener : MonoBehaviour
{
    public List<string> heard = new List<string>();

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
        Object.Destroy(gone.gameObject);
        Host.Frame(0.05f);

        center.PostNotification(null, "Ping");
        Assert.Equal(new[] { "Ping", "Pong" }, kept.heard);
        Assert.Empty(gone.heard);

        Host.Scenes["Next"] = () => { };
        Host.Load("Next");
        Assert.False(center);
        Assert.True(NotificationCenter.DefaultCenter);
        Assert.NotSame(center, NotificationCenter.DefaultCenter);
    }
}
