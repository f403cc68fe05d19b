// The engine's part for the club: builds the scenes as scene files would, with every public field
// wired (sounds and animations are named placeholders), runs frames at a fixed step, takes the
// typed commands and prints what a screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// All state is static; each scene build clears shown and resets View and Spots, so Command and
/// Screen always work on the scene built last.
/// </summary>
public static class Club
{
    /// <summary>
    /// Seconds per frame. Wait rounds to whole steps, so wait 1 runs 20 frames and wait 0.01 runs
    /// none, since 0.2 rounds to 0.
    /// </summary>
    public const float Step = 0.05f;
    /// <summary>
    /// Command returns this for any line it does not recognise, and Program prints it once at the
    /// start.
    /// </summary>
    public const string Help = "commands: y, n, space, s, esc (keys); x, r (press, release the left mouse button); look front|door|path|sky; wait SECONDS; q";

    /// <summary>
    /// Screen lists these objects by name while they are active in the hierarchy. Make fills it,
    /// and both builders clear it first.
    /// </summary>
    static HashSet<GameObject> shown = new HashSet<GameObject>();
    /// <summary>
    /// Only BuildClub sets these; BuildEnding nulls them, which makes a look command fall through
    /// to Help in an ending.
    /// </summary>
    static Transform View, Spots;

    /// <summary>Registers the club, loaded first, and the two endings that PartyManager loads.</summary>
    public static void Register()
    {
        // The keys are the names Host.Load is called with. The ending's EscapeLoadScene is given
        // "Club", which must match the key here.
        Host.Scenes["Club"] = BuildClub;
        Host.Scenes["GameOver_GoodEnding"] = () => BuildEnding("A good party!");
        Host.Scenes["GameOver_BadEnding"] = () => BuildEnding("The party went bad.");
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0, bool show = false, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        // The parent is set before the position, so the world position is the parent's position
        // plus (x, 0, z). For example, Place2 under Line, which sits at the origin, lands at (8,
        // 0, 3); y is never offset.
        g.transform.position = (parent == null ? Vector3.zero : parent.position) + new Vector3(x, 0, z);
        g.SetActive(active);
        if (show)
        {
            shown.Add(g);
        }
        return g;
    }

    /// <summary>
    /// Display objects start inactive and registered, so Screen's "on:" line names them only once a
    /// script switches them on.
    /// </summary>
    static GameObject Shown(string name, Transform parent) => Make(name, parent, show: true, active: false);

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip(n)).ToArray();

    static Collider Box(GameObject g, float x, float y, float z, bool trigger)
    {
        Collider c = g.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    static Material[] Materials(int count, float alpha = 1) => Enumerable.Range(0, count).Select(i => new Material { color = new Color(1, 1, 1, alpha) }).ToArray();

    /// <summary>A group of inactive items, each drawn by a renderer of the given kind.</summary>
    static void Items<T>(Transform parent, string group, params string[] names) where T : Renderer, new()
    {
        Transform g = Make(group, parent).transform;
        foreach (string n in names)
        {
            GameObject item = Make(n, g, active: false);
            // Items drawn by a plain Renderer get alpha 0 and those drawn by SkinnedMeshRenderer
            // alpha 1. Describe and Screen treat alpha above 0 as showing, so clothes are visible
            // and the other groups are not until a script raises their alpha. Only the Hoodie gets
            // two materials.
            item.AddComponent<T>().materials = Materials(n == "Hoodie" ? 2 : 1, typeof(T) == typeof(Renderer) ? 0 : 1);
        }
    }

    /// <summary>A person that walks, plays its animations and sounds, and can be seen and hit.</summary>
    static GameObject Person(string name, string tag, Transform parent)
    {
        GameObject person = Make(name, parent);
        person.tag = tag;
        Box(person, 1, 2, 1, false);
        person.AddComponent<Animator>();
        person.AddComponent<AudioSource>();
        // The prefab's array is cloned with each Instantiate, so every clone holds its own copy of
        // these clips.
        person.AddComponent<PersonManager>().HitByPlayerSound = Clips("ouch");
        return person;
    }

    static void BuildClub()
    {
        // Without this, objects registered by the previous scene would stay in Screen's list;
        // destroyed ones are also filtered out there by the bool test.
        shown.Clear();

        GameObject screens = Make("Screens");
        GameControllerRealWorld controller = screens.AddComponent<GameControllerRealWorld>();
        controller.GameStartScene = Shown("StartScreen", screens.transform);
        controller.GameplayScene = Shown("GameplayScreen", screens.transform);
        controller.GameCompleteScene = Shown("CompleteScreen", screens.transform);
        controller.GameOverScene = Shown("GameOverScreen", screens.transform);
        controller.TimedStart = true;
        controller.TimeAtStart = 3;
        controller.TimeAtGameCompleteScene = controller.TimeAtGameOverScene = 3;

        Transform hud = Make("HUD").transform;
        GameObject lowBattery = Shown("LowBatteryIcon", hud), noBattery = Shown("NoBatteryIcon", hud);

        GameObject party = Make("Party");
        PartyManager partyManager = party.AddComponent<PartyManager>();
        partyManager.numberofGOODpeopleText = Make("Good guests", hud).AddComponent<Text>();
        partyManager.numberofBADpeopleText = Make("Bad guests", hud).AddComponent<Text>();
        partyManager.PartyScoreBar = Make("Score", hud).AddComponent<Image>();
        partyManager.PlayerSallayImage = Make("Salary", hud).AddComponent<Image>();
        partyManager.Clock = Make("Clock", hud).AddComponent<Image>();
        partyManager.Clock.fillAmount = 0;
        partyManager.PartyTimeLimit_InSec = 1;
        partyManager.TimeAtGameOverScene = 2;
        partyManager.PartyScene_Good = Shown("PartyGood", party.transform);
        partyManager.PartyScene_Bad = Shown("PartyBad", party.transform);
        partyManager.PartyScene_Start = Shown("PartyStart", party.transform);
        partyManager.PartyScene_IsOn = Shown("PartyIsOn", party.transform);
        partyManager.PartyScene_Over_Good = Shown("PartyOverGood", party.transform);
        partyManager.PartyScene_Over_Bad = Shown("PartyOverBad", party.transform);
        partyManager.GoodPersonInEffect = Shown("GoodGuestIn", party.transform);
        partyManager.BadPersonInEffect = Shown("BadGuestIn", party.transform);
        partyManager.GoodPersonInEffect.AddComponent<DeactivateMySelf>().TimeToDeactivate = 2;
        partyManager.BadPersonInEffect.AddComponent<DeactivateMySelf>().TimeToDeactivate = 2;
        partyManager.PartyIsEndingEffect = Shown("PartyIsEnding", party.transform);

        // The templates sit under an inactive root and never wake. A clone is made with no parent
        // and its own active flag, so it becomes active.
        Transform prefabs = Make("Prefabs", active: false).transform;
        GameObject guest = Person("Guest", "Person", prefabs);
        // Five transparent materials. Describe reads index 0's alpha as the x-ray state, index 2
        // as the skin, and index 1 onward as the body's colours.
        Make("person", guest.transform).AddComponent<Renderer>().materials = Materials(5, 0);
        Transform clothes = Make("Clothes", guest.transform).transform;
        // Group order here is the order Describe lists the clothes in: shirt, pants, then
        // visible_stuff.
        Items<SkinnedMeshRenderer>(clothes, "Shirt", "Tee", "Hoodie");
        Items<SkinnedMeshRenderer>(clothes, "Pants", "Jeans", "Skirt");
        Items<SkinnedMeshRenderer>(clothes, "visible_stuff", "Bottle", "Bat");
        // These two groups are drawn by plain Renderer, so their items start at alpha 0 and
        // Describe leaves them out until it rises.
        Items<Renderer>(guest.transform, "hidden_stuff", "Knife", "Pills", "Spray");
        Items<Renderer>(guest.transform, "Good_stuff", "Badge", "Ticket");
        GameObject face = Make("Face", guest.transform);
        Items<Renderer>(face.transform, "Eyes", "RoundEyes", "SleepyEyes");
        Items<Renderer>(face.transform, "Mouth", "Smile", "Frown");
        guest.AddComponent<PersonGenerator>().Face = face;
        PersonBehive behive = guest.AddComponent<PersonBehive>();
        behive.StamInTheFaceMark = Make("StampMark", guest.transform, active: false);
        behive.IddleAnimationList = new[] { "Idle", "LookAround" };
        behive.UnpatientAnimationList = new[] { "TapFoot", "Sigh" };
        behive.UnpatientSoundList = Clips("sigh");
        behive.StampedSoundList = Clips("thanks");
        behive.LeaveSoundList = Clips("whatever");
        behive.HitSoundList = Clips("ouch");
        // The clips' events: a mood's sound, and a restless animation's sigh.
        Animator moods = guest.GetComponent<Animator>();
        foreach (string mood in new[] { "Hit", "Leave", "Stamped" })
        {
            moods.events.Add((mood, "AnimationPlaySound", mood));
        }
        foreach (string restless in behive.UnpatientAnimationList)
        {
            moods.events.Add((restless, "AnimationPlaySound", "Unpatient"));
        }

        GameObject sneaky = Person("Sneaky guest", "SneakyPerson", prefabs);
        // A weapon's contact: a trigger for the sneaky guest, a collision for a guest in line.
        sneaky.GetComponent<Collider>().isTrigger = true;

        // The walker has just a PersonManager and is the template PeopleSpawner gets below.
        GameObject walker = Make("Walker", prefabs);
        walker.AddComponent<PersonManager>();

        GameObject guard = Make("Guard", z: -2);
        Player player = guard.AddComponent<Player>();
        guard.AddComponent<AudioSource>();
        player.PlayerAnimator = guard.AddComponent<Animator>();
        player.WeaponAnimator = Make("WeaponHand", guard.transform).AddComponent<Animator>();
        player.LowBatteryIcon = lowBattery;
        player.NoBatteryIcon = noBattery;
        player.HeadsetBatteryImage = Make("Battery", hud).AddComponent<Image>();
        player.CameraFadeOut = Shown("CameraFadeOut", guard.transform);
        player.SeeObjectEffect = Shown("SeeObjectEffect", guard.transform);
        player.SeeSneakypersonEffect = Shown("SeeSneakyEffect", guard.transform);
        player.TimeToDeactivateWeapon = 1.5f;
        player.StampSound = new AudioClip("stamp");
        player.AttackSoundList = Clips("hey you");
        player.SayNoSoundList = Clips("not tonight");
        player.SayYesSoundList = Clips("come in");
        player.TurnOnXRaySound = Clips("x-ray on");
        player.TurnOFFXRaySound = Clips("x-ray off");
        GameObject camera = Make("Camera", guard.transform);
        player.shader1_1 = camera.AddComponent<CameraFilterPack_TV_ARCADE>();
        player.shader2_1 = camera.AddComponent<CameraFilterPack_TV_ARCADE>();
        player.shader1_2 = camera.AddComponent<CameraFilterPack_Color_RGB>();
        player.shader2_2 = camera.AddComponent<CameraFilterPack_Color_RGB>();
        // This reaches only the four filters on Camera, so every filter starts off. Screen adds
        // CameraFilters while any arcade filter is on again.
        camera.GetComponentsInChildren<MonoBehaviour>().ToList().ForEach(f => f.enabled = false);

        // The guard's view: where the player looks, with what the player holds.
        GameObject view = Make("View", x: 0, z: 3);
        View = view.transform;
        view.tag = "PlayerLooker";
        view.AddComponent<PlayerLooker>();
        Box(view, 1.5f, 2, 1.5f, true);
        player.theTerminatorView = Shown("TerminatorView", View);
        player.SayYesItem = Shown("SayYesItem", View);
        player.WeaponList = new[] { Shown("Taser", View), Shown("Baton", View) };
        foreach (GameObject weapon in player.WeaponList)
        {
            weapon.tag = "Weapon";
            Box(weapon, 1, 1, 1, false);
        }
        Material[] skeleton = Materials(5, 0);
        // Index 2 gets a skin tone; the others stay white at alpha 0. Screen shows index 0's alpha
        // as the x-ray state and lists the colours from index 1 on.
        skeleton[2].color = new Color(0.9f, 0.7f, 0.6f);
        Make("Skeleton body", View).AddComponent<Renderer>().materials = skeleton;
        // AffectedByXRay goes on the object that holds the Renderer, because Screen fetches the
        // Renderer from the same object.
        View.FindChild("Skeleton body").gameObject.AddComponent<AffectedByXRay>();

        GameObject line = Make("Line");
        line.AddComponent<LinePointGizmo>();
        // QueueManager counts places as childCount minus 2. That needs Entrance and Exit made
        // after the places: 7 children give 5 places, and the front place, Place0, is at (0, 0,
        // 3), the "front" spot.
        for (int i = 0; i < 5; i++)
        {
            Make("Place" + i, line.transform, 4 * i, 3);
        }
        Make("Entrance", line.transform, -4, 8);
        Make("Exit", line.transform, -8, -1);
        // It is added only after its children exist.
        QueueManager queue = line.AddComponent<QueueManager>();
        queue.PersonPrefab = guest;
        queue.thePlayer = guard.transform;
        partyManager.queueManager = queue;
        queue.SneakyPersonPrefab = sneaky;
        queue.SneakyPath = Make("SneakyPath").transform;
        queue.SneakyPath.gameObject.AddComponent<LinePointGizmo>();
        for (int i = 0; i < 4; i++)
        {
            // The points are at x 16, 8, 0 and -8 with z -3; the "path" spot at (8, -3) is Point1.
            Make("Point" + i, queue.SneakyPath, 16 - 8 * i, -3);
        }
        // QueueManager sends a sneaky guest whenever its counter, which grows by each frame's
        // delta, passes 15. The first one comes a little after 15 s, about 300 frames of Step.
        queue.TimeBetweenSneakyPersons = 15;
        queue.SneakyStopTime = 8;

        GameObject door = Make("Door", x: -2, z: 5.5f);
        DoorEnter doorEnter = door.AddComponent<DoorEnter>();
        // When the DoorClose animation ends, its event calls DoorIsCLose with no argument.
        door.AddComponent<Animator>().events.Add(("DoorClose", "DoorIsCLose", null));
        door.AddComponent<AudioSource>();
        Box(door, 1.5f, 3, 1.5f, true);
        doorEnter.DoorOpenSound = Clips("door creak");
        doorEnter.DoorCloseSound = Clips("door slam");
        doorEnter.DoorOpenPartyGood = Clips("happy music");
        doorEnter.DoorOpenPartyBad = Clips("sad music");
        doorEnter.DoorExplode = new AudioClip("boom");
        doorEnter.DoorOpenSnapshot = new AudioMixerSnapshot { name = "door open" };
        doorEnter.DoorCloseSnapshot = new AudioMixerSnapshot { name = "door closed" };
        doorEnter.TimeToCloseDoor = 2;
        doorEnter.DoorExplosionEffect = Shown("DoorExplosion", door.transform);

        GameObject street = Make("Street");
        Make("A", street.transform, -20, -12);
        Make("B", street.transform, 20, -12);
        PeopleSpawner spawner = street.AddComponent<PeopleSpawner>();
        spawner.PersonPrefab = walker;
        spawner.AmountOfPeopleToSpawn = 8;
        spawner.OffsetZ = new Vector2(-2, 2);

        // Only the positions of these children matter. A look copies one to View, so look door
        // puts the view at (-2, 0, 5.5), where the door stands.
        Spots = Make("Spots", active: false).transform;
        Make("front", Spots, 0, 3);
        Make("door", Spots, -2, 5.5f);
        Make("path", Spots, 8, -3);
        Make("sky", Spots, 0, 40);
    }

    static void BuildEnding(string title)
    {
        shown.Clear();
        View = Spots = null;
        // Made active and shown, so the ending's title is the first name Screen can put on its
        // "on:" line.
        Make(title, show: true);
        GameObject ending = Make("Ending");
        LoadFeedback feedback = ending.AddComponent<LoadFeedback>();
        feedback.TotalPeopleLetInText = Make("People let in", ending.transform).AddComponent<Text>();
        feedback.BadPeoplePermitedText = Make("Bad people let in", ending.transform).AddComponent<Text>();
        feedback.TotalEarningsText = Make("Earnings", ending.transform).AddComponent<Text>();
        feedback.HighestEarningsText = Make("Best earnings ever", ending.transform).AddComponent<Text>();
        // Must match a key registered in Register.
        ending.AddComponent<EscapeLoadScene>().nameOfLevelToLoad = "Club";
    }

    static void Tap(KeyCode key)
    {
        // The key is held for exactly one frame of Step and released after it, so a single command
        // never holds it across frames.
        Input.Press(key);
        Host.Frame(Step);
        Input.Release(key);
    }

    public static void Wait(float seconds)
    {
        // The count is rounded, not truncated: wait 0.07 gives 1.4, so 1 frame; wait 0.08 gives
        // 1.6, so 2 frames. A negative value runs none, and the loop stops early once the game
        // quits.
        for (int i = 0; i < Math.Round(seconds / Step) && !Host.quit; i++)
        {
            Host.Frame(Step);
        }
    }

    /// <summary>Runs one typed command and gives back what the screen shows then.</summary>
    public static string Command(string line)
    {
        // Dropping empty entries makes doubled spaces harmless for look and wait. The x and r
        // branch compares the whole line, so it matches only an exact x or r.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var keys = new Dictionary<string, KeyCode> { ["y"] = KeyCode.Y, ["n"] = KeyCode.N, ["space"] = KeyCode.Space, ["s"] = KeyCode.S, ["esc"] = KeyCode.Escape };
        // A key name matches only as the single word of the line.
        if (words.Length == 1 && keys.ContainsKey(words[0]))
        {
            Tap(keys[words[0]]);
        }
        else if (line == "x" || line == "r")
        {
            if (line == "x")
            {
                // Unlike Tap, nothing releases the button after the frame. It stays down through
                // later commands, waits included, until r.
                Input.PressMouse(0);
            }
            else
            {
                Input.ReleaseMouse(0);
            }
            Host.Frame(Step);
        }
        else if (words.Length == 2 && words[0] == "look" && View && Spots.FindChild(words[1]))
        {
            // Only the view object moves; the guard stays at (0, 0, -2).
            View.position = Spots.FindChild(words[1]).position;
            Host.Frame(Step);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Wait(seconds);
        }
        else
        {
            return Help;
        }
        return Screen();
    }

    /// <summary>What a screen would show, read from the objects.</summary>
    public static string Screen()
    {
        var lines = new List<string> { $"-- {Host.loadedScene}, {Time.timeSinceLevelLoad:0.0} s --" };
        // activeInHierarchy means a shown object under an inactive parent stays off the list even
        // if it is switched on itself.
        var on = shown.Where(g => g && g.activeInHierarchy).Select(g => g.name).ToList();
        if (Host.Find<CameraFilterPack_TV_ARCADE>().Any(f => f.enabled))
        {
            on.Add("CameraFilters");
        }
        lines.Add("on: " + string.Join(", ", on));
        // Each Image shows its fill to two places, for example "Clock 0.00". Its colour is added
        // only when the colour's text differs from "#FFFFFF".
        lines.Add("hud: " + string.Join(" | ", Host.Find<Text>().Select(t => t.name + " " + t.text)
            .Concat(Host.Find<Image>().Select(i => $"{i.name} {i.fillAmount:0.00}" + (i.color.ToString() == "#FFFFFF" ? "" : " " + i.color)))));
        foreach (PersonManager person in Host.Find<PersonManager>())
        {
            // Every Person-tagged manager reporting place 0 is described, so two such guests would
            // give two lines.
            if (person.tag == "Person" && person.PlaceInLine == 0)
            {
                lines.Add("front guest: " + Describe(person.gameObject));
            }
        }
        foreach (AffectedByXRay body in Host.Find<AffectedByXRay>())
        {
            Material[] materials = body.GetComponent<Renderer>().materials;
            // The text reads x-ray only while material 0 is not fully transparent.
            lines.Add(body.name + ": " + (materials[0].color.a > 0 ? "x-ray: skeleton, " : "") + string.Join("/", materials.Skip(1).Select(m => m.color)));
        }
        foreach (PersonManager person in Host.Find<PersonManager>().Where(p => p.personType == PersonManager.PersonType.Sneaky))
        {
            lines.Add($"sneaky guest at {person.transform.position}, HP {person.HP}");
        }
        int walkers = Host.Find<PersonManager>().Count(p => p.personType == PersonManager.PersonType.Pedestrian);
        if (walkers > 0)
        {
            lines.Add("street: " + walkers + " walkers");
        }
        // GroupBy keeps first appearance order, so three equal entries print once as "name x3".
        // Clearing afterwards makes each Screen report only what started since the previous one.
        var played = Host.Played.GroupBy(p => p).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
        lines.Add("started: " + string.Join(", ", played));
        Host.Played.Clear();
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Uses activeSelf, so an item counts as worn once switched on, even while its group or guest
    /// is inactive.
    /// </summary>
    static IEnumerable<Transform> Worn(Transform group) => Enumerable.Range(0, group.childCount).Select(group.GetChild).Where(t => t.gameObject.activeSelf);

    /// <summary>The guest as seen: body and clothes with their colours, face; in x-ray the skeleton and the items that show.</summary>
    static string Describe(GameObject guest)
    {
        Transform root = guest.transform;
        Material[] body = root.FindChild("person").GetComponent<Renderer>().materials;
        // The body list starts at index 1, so the skin colour also appears as its second entry.
        var parts = new List<string> { "skin " + body[2].color + ", body " + string.Join("/", body.Skip(1).Select(m => m.color)) };
        Transform clothes = root.FindChild("Clothes");
        for (int i = 0; i < clothes.childCount; i++)
        {
            parts.AddRange(Worn(clothes.GetChild(i)).Select(t => t.name + " " + string.Join("/", t.GetComponent<Renderer>().materials.Select(m => m.color))));
        }
        Transform face = root.FindChild("Face");
        // The worn eyes and mouth are named in child order, Eyes first.
        parts.Add("face " + string.Join(" ", Enumerable.Range(0, face.childCount).SelectMany(i => Worn(face.GetChild(i))).Select(t => t.name)));
        if (body[0].color.a > 0)
        {
            parts.Add("x-ray: skeleton");
        }
        foreach (string group in new[] { "hidden_stuff", "Good_stuff" })
        {
            // An item shows only when it is both switched on and drawn with alpha above 0.
            var items = Worn(root.FindChild(group)).Where(t => t.GetComponent<Renderer>().material.color.a > 0).Select(t => t.name).ToList();
            if (items.Count > 0)
            {
                parts.Add(group + " " + string.Join(" ", items));
            }
        }
        return string.Join("; ", parts);
    }
}
