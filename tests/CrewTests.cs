/*
 * Builds a full crew scene in code and plays the player's input through it, checking bubble text,
 * sounds and spawner state after each step. CrewScene wires the spawner, walk routes, marker,
 * book, captain and chatter. SendTo is the shared order sequence (marker, book entry, spot) and
 * returns the newest crew member once spawner.canWalk is true again. The asserts rely on indexes
 * lining up: book entry i, crewMember[i] and dialog[i] all belong to names[i], and spots[i] ends
 * route i. Until caps every wait at 1200 steps and fails the test if its condition never holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 13–18: crew orders, the crew book, crew death, the captain's and crew's lines, bubble layout.
public class CrewTests : GameTest
{
    /// <summary>
    /// End points of the three walk routes, in route order. The tests use index 0 as the gun spot
    /// (ORDERGUN), 1 as the talk spot (ORDERTALK, act lines) and 2 as the cannon spot, which opens
    /// only with cannonRepair.
    /// </summary>
    static readonly Vector3[] spots = { new Vector3(6, 0, 0), new Vector3(0, 6, 0), new Vector3(-6, 6, 0) };
    /// <summary>
    /// Bubble texts accepted after a gun callout. The tests compare the bubble to these directly
    /// instead of running a GUN section through Lines.
    /// </summary>
    static readonly string[] gunLines = { "Fish in the air!", "Shoot them down!", "There, off the bow!" };
    /// <summary>
    /// Set by CrewScene, so every fact that reads these must call it first; the getAudio and bubble
    /// layout facts build nothing of this.
    /// </summary>
    Man_SpawnControl spawner;
    CaptainDialog captain;
    GamDataCollector data;
    /// <summary>
    /// marker is the spawn marker whose child light the tests read for green or red; book is the
    /// BookGenerator root, inactive until the marker is clicked.
    /// </summary>
    GameObject marker, book;

    // The crew spawner with walk routes to the gun (0), talk (1) and cannon (2) spots, the green/red
    // marker, the crew book on a canvas, the captain, the crew chatter and the audio.
    void CrewScene(params string[] names)
    {
        MainCamera(new Vector3(0, 2, -20));
        Audio();
        data = Collector();
        captain = Captain();
        Make("DebugBinds").AddComponent<DebugBinds>();
        Make("CrewDialogs").AddComponent<CrewDialogs>();
        // Each route runs straight from (-10,0,0) to its spot, with inner points at one and two
        // thirds. For spot (6,0,0) the points are x = -10, -4.67, 0.67 and 6. The first fact
        // checks that a new sailor starts within half a unit of x -10.
        GameObject root = Make("CrewSpawner");
        Transform routes = Make("WalkRoutes", default, root.transform).transform;
        Vector3 start = new Vector3(-10, 0, 0);
        foreach (Vector3 end in spots)
            Route("Route", start, Vector3.Lerp(start, end, 1 / 3f), Vector3.Lerp(start, end, 2 / 3f), end).SetParent(routes);
        spawner = root.AddComponent<Man_SpawnControl>();
        // crewMember and dialog are built in the same order from names, so index i of each belongs
        // to names[i]; the first fact checks this with Assert.Same(spawner.dialog[1],
        // mary.dialog). Each dialog is its own instance but points at the same resource.
        spawner.crewMember = names.Select(n => new CrewMember_variable { name = n }).ToList();
        spawner.dialog = names.Select(n => ScriptableObject.CreateInstance<CrewVoiceLines>()).ToArray();
        foreach (var d in spawner.dialog) d.voiceLines = "CrewVoiceLines";
        // Child 0 gets the TextMeshPro that is expected to show the sailor's name. The Animator is
        // where IsInteracting and IsRunning are read. The collider, two units tall, gives the
        // recall fact's click on a sailor something to hit.
        GameObject sailor = Bubble(Speaker(Host.MakePrefab("Sailor")));
        sailor.transform.GetChild(0).gameObject.AddComponent<TextMeshPro>();
        sailor.AddComponent<Animator>();
        sailor.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        spawner.sailor_Normal = sailor;
        spawner.sailor_Glow = Host.MakePrefab("Glow");
        spawner.sailor_Glow.AddComponent<BoxCollider>();
        // The Light child is the marker's child 0, which Emission reads: green while a sailor can
        // be sent, red while one on a spot is selected.
        marker = Box("YouCanSpawn", new Vector3(0, -4, 0), Vector3.one);
        Make("Light", marker.transform.position, marker.transform).AddComponent<MeshRenderer>();
        spawner.youcanSpawn = marker;
        // One entry more than there are names, so the book fact can check that a spare entry stays
        // hidden.
        spawner.spawnerBook = book = Book(names.Length + 1);
    }

    // The bubble text as the speakers' prefabs hold it: sized by TextAutoScale with its plane.
    static GameObject Bubble(GameObject speaker)
    {
        // Child 4 of a speaker is the bubble, and the tests check its active state through the
        // same index. The plane is placed at the bubble's position under it. The layout fact
        // expects its scale to start at (0,1,0.1).
        Transform bubble = speaker.transform.GetChild(4);
        Transform plane = Make("Plane", bubble.position, bubble).transform;
        GameObject text = bubble.Find("Text").gameObject;
        text.AddComponent<ContentSizeFitter>();
        text.AddComponent<TextAutoScale>().plane = plane.gameObject;
        return speaker;
    }

    /// <summary>
    /// A RectTransform object at a screen position with a 400 by 80 size. The active flag is set
    /// before parenting, so the book and tutorial start hidden.
    /// </summary>
    static GameObject UI(string name, Transform parent, Vector3 screen = default, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        go.transform.SetParent(parent);
        go.transform.position = screen;
        ((RectTransform)go.transform).sizeDelta = new Vector2(400, 80);
        return go;
    }

    /// <summary>
    /// Screen point of book entry i, 100 px apart from y 900: entry 0 is at (960,900) and entry 2
    /// at (960,700). With 80 px tall rects this leaves a 20 px gap, so each click lands on exactly
    /// one entry.
    /// </summary>
    static Vector3 Entry(int i) => new Vector3(960, 900 - 100 * i, 0);

    /// <summary>
    /// The GraphicRaycaster and EventSystem let clicks at screen points reach the entry Buttons.
    /// All entries go under the first list. Each entry has its Name text before its Check text, so
    /// the tests read text [0] as the name and [1] as the mark.
    /// </summary>
    GameObject Book(int entries)
    {
        GameObject canvas = UI("Canvas", null);
        canvas.AddComponent<GraphicRaycaster>();
        Make("EventSystem").AddComponent<EventSystem>();
        GameObject go = UI("Book", canvas.transform, default, false);
        BookGenerator gen = go.AddComponent<BookGenerator>();
        gen.craftingMenu = Make("CraftingMenu");
        gen.tutorialMenu = UI("Tutorial", go.transform, default, false);
        gen.header = UI("Header", go.transform);
        gen.crewSelectionList = new[] { UI("List1", go.transform), UI("List2", go.transform) };
        for (int i = 0; i < entries; i++)
        {
            GameObject entry = UI("Entry", gen.crewSelectionList[0].transform, Entry(i));
            entry.AddComponent<Image>();
            entry.AddComponent<Button>();
            entry.AddComponent<BookCrewMember>();
            UI("Name", entry.transform, Entry(i)).AddComponent<TextMeshProUGUI>();
            UI("Check", entry.transform, Entry(i)).AddComponent<TextMeshProUGUI>();
        }
        return go;
    }

    static void Until(Func<bool> done)
    {
        // Stops early once done holds. The assert after the loop turns a timeout of 1200 steps
        // into a test failure instead of a silent pass.
        for (int i = 0; i < 1200 && !done(); i++) Host.Step();
        Assert.True(done());
    }

    // The player's order: marker, the crew member in the book, the spot; then the walk there.
    Crew SendTo(int crew, int spot)
    {
        // The step after choosing an entry lets the book close and the route ends update before
        // the spot is clicked. The sailor is taken from activeCrew before walking, while he is the
        // newest. The step after arrival is what the first fact needs before the marker shows
        // again.
        Click(ScreenOf(marker.transform.position));
        Click(Entry(crew));
        Host.Step();
        Click(ScreenOf(spots[spot]));
        Crew sailor = spawner.activeCrew.Last();
        Until(() => spawner.canWalk);
        Host.Step();
        return sailor;
    }

    /// <summary>
    /// Runs each raw section line through getAudio and keeps element 0, the displayed text, so a
    /// bubble can be matched against a whole section. An empty name turns (name) into nothing, as
    /// the getAudio fact shows.
    /// </summary>
    static string[] Lines(IEnumerable<string> lines, string name = "") =>
        lines.Select(l => CrewDialogs.getAudio(l, name)[0]).ToArray();

    static Color Emission(GameObject marker) =>
        marker.transform.GetChild(0).GetComponent<MeshRenderer>().material.GetColor("_EmissionColor");

    [Fact]
    public void OrderingASailorToTheGunWalksHimThereFromTheBook()
    {
        // Two names, so the book choice at Entry(1) also proves that the entry index, not the
        // first free sailor, picks who goes.
        CrewScene("Ann Bonny", "Mary Read");
        Host.Step();
        Assert.True(marker.activeSelf);
        Assert.Equal(Color.green, Emission(marker));

        // Opening the book pauses the game (timeScale 0). Choosing entry 1 makes the captain call
        // "Mary!" and closes the book.
        Click(ScreenOf(marker.transform.position));
        Assert.True(book.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Click(Entry(1));
        Host.Step();
        Assert.Equal("Mary!", BubbleText(captain.gameObject));
        Assert.False(book.activeSelf);
        // Only the gun and talk route ends show, because the cannon spot stays shut while
        // cannonRepair is false.
        Assert.Equal(new[] { true, true, false }, spawner.walRoutesEndPoint.Select(m => m.activeSelf));

        Click(ScreenOf(spots[0]));
        Assert.Contains(BubbleText(captain.gameObject), Lines(captain.dialog.ORDERGUN));
        Assert.Contains("event:/VOICE/Captain/Captain_ORDERGUN", Sounds("oneshot"));
        Crew mary = spawner.activeCrew.Single();
        // Right after the spot click the sailor is still at the route start, x -10; he reaches the
        // gun only after the walk.
        Assert.InRange(mary.transform.position.x, -10f, -9.5f);
        Until(() => spawner.canWalk);
        Assert.True(Vector3.Distance(spots[0], mary.transform.position) < 0.1f);
        // crewIndex comes from book entry 1 and spotti from spot 0. The spot's awailability entry
        // turns false while he holds it.
        Assert.Equal(("Mary Read", 1, 0), (mary.name, mary.crewIndex, mary.spotti));
        Assert.Same(spawner.dialog[1], mary.dialog);
        Assert.Equal("Mary Read", mary.GetComponentInChildren<TextMeshPro>().text);
        Assert.True(mary.GetComponent<Animator>().GetBool("IsInteracting"));
        Assert.True(spawner.crewMember[1].inUse);
        Assert.False(spawner.awailability[0]);
        Assert.False(captain.transform.GetChild(4).gameObject.activeSelf || captain.command);
        Assert.Contains(BubbleText(mary.gameObject), Lines(mary.dialog.TAKEORDER));
        Assert.Contains("event:/VOICE/Crew/Crew_TAKEORDER", Sounds("oneshot"));
        Host.Step();
        Assert.True(marker.activeSelf);
    }

    [Fact]
    public void ASailorAtTheTalkSpotSaysHisActLineAndWalksBackQuestioned()
    {
        CrewScene("Ann Bonny");
        // Act 2 selects the ACT2 line that the sailor says at the talk spot.
        data.currentAct = 2;
        Host.Step();
        Crew ann = SendTo(0, 1);
        Assert.Contains(BubbleText(captain.gameObject), Lines(captain.dialog.ORDERTALK));
        Assert.Equal("They're getting bigger, Captain. Much bigger.", BubbleText(ann.gameObject));
        Assert.True(CrewDialogs.instance.actDialog && ann.transform.GetChild(4).gameObject.activeSelf);
        Assert.Contains("event:/VOICE/Crew/Crew_ACT2", Sounds("oneshot"));

        // A sailor at the talk spot walks back by himself and is destroyed. He ends up questioned
        // and no longer in use, and the spot is free again.
        Until(() => ann == null);
        Assert.True(spawner.crewMember[0].isQuestioned);
        Assert.False(spawner.crewMember[0].inUse);
        Assert.True(spawner.awailability[1]);
    }

    [Fact]
    public void ClickingASailorOnHisSpotRecallsHimOrARightClickCancels()
    {
        CrewScene("Ann Bonny", "Mary Read");
        Host.Step();
        Crew ann = SendTo(0, 0);
        SendTo(1, 1);
        // Cleared so that Assert.Single below counts only the recall's sounds.
        Host.Sounds.Clear();
        // Clicking a sailor on his spot selects him: the captain calls his first name and the
        // marker turns red.
        Click(ScreenOf(ann.transform.position));
        Assert.Equal("Ann!", BubbleText(captain.gameObject));
        Assert.Single(Sounds("oneshot"), s => s == "event:/VOICE/Captain/Captain_ORDERNAME_Ann");
        Assert.Equal(Color.red, Emission(marker));
        Vector3 at = ann.transform.position;
        // A right click (button 1) cancels. The captain says "Nevermind", the marker hides, and
        // the sailor does not move.
        Click(Vector3.zero, 1);
        Assert.Equal("Nevermind", BubbleText(captain.gameObject));
        Assert.False(marker.activeSelf);
        Assert.Equal(at, ann.transform.position);

        // Selecting him again and then clicking the marker orders him back. He runs, is destroyed,
        // frees the spot and is not marked questioned.
        Click(ScreenOf(ann.transform.position));
        Click(ScreenOf(marker.transform.position));
        Assert.Contains(BubbleText(captain.gameObject), Lines(captain.dialog.ORDERBACK));
        Assert.Contains("event:/VOICE/Captain/Captain_ORDERBACK", Sounds("oneshot"));
        Assert.True(ann.GetComponent<Animator>().GetBool("IsRunning"));
        Until(() => ann == null);
        Assert.False(spawner.crewMember[0].inUse);
        Assert.True(spawner.awailability[0]);
        Assert.False(spawner.crewMember[0].isQuestioned);
    }

    [Fact]
    public void TheCannonSpotOpensOnlyOnceTheCannonIsRepaired()
    {
        CrewScene("Ann Bonny");
        // With the cannon repaired, route 2 opens and the sailor reaches the cannon spot.
        data.cannonRepair = true;
        Host.Step();
        Crew ann = SendTo(0, 2);
        Assert.Equal(2, ann.spotti);
        Assert.True(Vector3.Distance(spots[2], ann.transform.position) < 0.1f);
    }

    [Fact]
    public void VoiceLinesLoadEachSectionUpToItsEndAndOnceAfterAReload()
    {
        CrewScene("Ann Bonny");
        // The voice files with Windows line ends.
        foreach (string file in new[] { "CrewVoiceLines", "CaptainVoiceLines" })
        {
            // Writes CRLF copies next to the output Resources files. The Crlf suffix on voiceLines
            // then makes the parsers read those, so the asserts check that no '\r' stays in any
            // entry and that each section's count is unchanged.
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", file);
            File.WriteAllText(path + "Crlf.txt", File.ReadAllText(path + ".txt").Replace("\n", "\r\n"));
        }
        spawner.dialog[0].voiceLines += "Crlf";
        captain.dialog.voiceLines += "Crlf";
        Host.Step();
        CrewVoiceLines crew = spawner.dialog[0];
        CaptainVoiceLines lines = captain.dialog;
        string[] takeOrder = { "(normal)Aye, Captain!>event:/VOICE/Crew/Crew_TAKEORDER", "(normal)On my way!>event:/VOICE/Crew/Crew_TAKEORDER" };
        Assert.Equal(takeOrder, crew.TAKEORDER);
        // Counts per section for ACT1–4, GUN, IDLE and DEATH. A section cut short or run into the
        // next would change these counts.
        Assert.Equal(new[] { 2, 1, 1, 1, 3, 2, 2 }, new[] { crew.ACT1, crew.ACT2, crew.ACT3, crew.ACT4, crew.GUN, crew.IDLE, crew.DEATH }.Select(l => l.Count));
        Assert.Equal(new[] { "(normal)Back below deck.>event:/VOICE/Captain/Captain_ORDERBACK", "(normal)That's enough. Get back inside.>event:/VOICE/Captain/Captain_ORDERBACK" }, lines.ORDERBACK);
        Assert.Equal(new[] { 2, 1, 2, 2, 1 }, new[] { lines.INTROCUTSCENE, lines.TUTORIAL4, lines.LUREDROP, lines.DEATH, lines.KILLBOSS }.Select(l => l.Count));

        // Losing removes the spawner. The same ScriptableObjects are then handed to a fresh scene,
        // and the counts that stay the same show that a reload does not add the lines twice.
        data.LoseGame();
        Host.Step();
        Assert.Null(GameObject.Find("CrewSpawner"));
        CrewScene("Ann Bonny");
        spawner.dialog[0] = crew;
        captain.dialog = lines;
        Host.Step();
        Assert.Equal(takeOrder, crew.TAKEORDER);
        Assert.Equal(2, lines.ORDERBACK.Count);
    }

    [Fact]
    public void OpeningTheBookPausesTimeAndShowsEachCrewMembersState()
    {
        CrewScene("Ann Bonny", "Mary Read", "Tom Cole");
        // Three states, one per sailor. In use gives a grey, unclickable name. Dead gives a black
        // strikethrough and is unclickable. Questioned gives black text with an "X" and stays
        // clickable. The fourth, spare entry is hidden.
        spawner.crewMember[0].inUse = true;
        spawner.crewMember[1].alive = false;
        spawner.crewMember[2].isQuestioned = true;
        Host.Step();
        Click(ScreenOf(marker.transform.position));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(book.GetComponent<BookGenerator>().craftingMenu.activeSelf);
        Assert.Contains("event:/UI/UIBookOpen", Sounds("oneshot"));
        BookCrewMember[] entries = book.GetComponentsInChildren<BookCrewMember>(true);
        Assert.Equal(new[] { true, true, true, false }, entries.Select(e => e.gameObject.activeSelf));
        TextMeshProUGUI[] names = entries.Take(3).Select(e => e.GetComponentsInChildren<TextMeshProUGUI>()[0]).ToArray();
        Assert.Equal(new[] { "Ann Bonny", "Mary Read", "Tom Cole" }, names.Select(t => t.text));
        Assert.Equal(new[] { FontStyles.Normal, FontStyles.Strikethrough, FontStyles.Normal }, names.Select(t => t.fontStyle));
        Assert.Equal(new[] { Color.grey, Color.black, Color.black }, names.Select(t => t.color));
        Assert.Equal(new[] { "", "", "X" }, entries.Take(3).Select(e => e.GetComponentsInChildren<TextMeshProUGUI>()[1].text));
        Assert.Equal(new[] { false, false, true }, entries.Take(3).Select(e => e.GetComponent<Button>().interactable));

        // Clicks on the unclickable entries do nothing: the captain stays silent and the book
        // stays open.
        Click(Entry(0));
        Click(Entry(1));
        Assert.Equal("", BubbleText(captain.gameObject));
        Assert.True(book.activeSelf);

        // GoBack undoes the opening: book closed, timeScale back to 1, crafting menu shown, close
        // sound, marker visible.
        book.GetComponent<BookGenerator>().GoBack();
        Host.Step();
        Assert.False(book.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(book.GetComponent<BookGenerator>().craftingMenu.activeSelf);
        Assert.Contains("event:/UI/UIBookClose", Sounds("oneshot"));
        Assert.True(marker.activeSelf);
    }

    [Fact]
    public void TheTutorialOpensTheBookWithNoCrewToChoose()
    {
        CrewScene("Ann Bonny");
        data.tutorialButton = Make("TutorialButton");
        Host.Step();
        BookGenerator gen = book.GetComponent<BookGenerator>();
        // The tutorial view hides the header, the crew list and the tutorial button, and pauses
        // the game. The entries' buttons cannot be pressed.
        gen.ActivateTutorial();
        Assert.True(book.activeSelf && gen.tutorialMenu.activeSelf);
        Assert.False(gen.header.activeSelf || gen.crewSelectionList[0].activeSelf || data.tutorialButton.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(book.GetComponentInChildren<Button>(true).interactable);

        // After GoBack the expected lists are the header and the second crew list, together with
        // the tutorial button.
        gen.GoBack();
        Assert.False(gen.tutorialMenu.activeSelf);
        Assert.True(gen.header.activeSelf && gen.crewSelectionList[1].activeSelf && data.tutorialButton.activeSelf);
    }

    [Fact]
    public void AJumpingFishKillsTheSailorItHitsAndTheLastDeathEndsTheGame()
    {
        CrewScene("Ann Bonny", "Mary Read");
        // The ocean is there for the fish. Weather is disabled so it only supplies
        // manAliveCountMax.
        Ocean();
        Weather weather = Make("Weather").AddComponent<Weather>();
        weather.enabled = false;
        weather.manAliveCountMax = 2;
        data.cannonRepair = true;
        Host.Step();
        Crew ann = SendTo(0, 0);
        Crew mary = SendTo(1, 2);
        Host.Sounds.Clear();

        // A grouped fish under a FishSpawner, started on Ann and heading left. One step later she
        // is dead, the camera shakes at frequency 50, and Mary speaks a DEATH line with Ann's name
        // filled in.
        Fish fish = SpawnFish(FishPrefab(), ann.transform.position, Vector3.left);
        fish.transform.SetParent(Make("FishSpawner").transform);
        fish.grouped = true;
        Vector3 camera = Camera.main.transform.position;
        Host.Step();
        Assert.False(ann.alive);
        Assert.Equal(50f, Camera.main.GetComponent<CameraShake>().frequency);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.Single(Sounds("oneshot"), s => s.StartsWith("event:/SFX/Crew/Death0"));
        Assert.Single(Sounds("oneshot"), s => s == "event:/SFX/Ship/HitMetal01");
        Assert.Contains("event:/VOICE/Captain/Captain_DEATH", Sounds("oneshot"));
        Assert.Contains(BubbleText(mary.gameObject), Lines(mary.dialog.DEATH, "Ann Bonny"));
        Assert.Contains("event:/VOICE/Crew/Crew_DEATH", Sounds("oneshot"));

        // The next step removes Ann and frees her record and spot, and the storm sound starts.
        // With Mary alive, the spawner survives 0.1 s.
        Host.Step();
        Assert.True(ann == null);
        Assert.False(spawner.crewMember[0].alive || spawner.crewMember[0].inUse);
        Assert.True(spawner.awailability[0]);
        Assert.Contains("event:/SFX/Environment/OceanStorm01", Sounds("start"));
        Host.Run(0.1f);
        Assert.NotNull(GameObject.Find("CrewSpawner"));

        // Killing the rest makes the captain say a DEATH line. With nobody left, the spawner is
        // gone 0.1 s later.
        Crew.instance.KillAll();
        Assert.Contains(BubbleText(captain.gameObject), Lines(captain.dialog.DEATH));
        Host.Step();
        Assert.True(mary == null);
        Host.Run(0.1f);
        Assert.Null(GameObject.Find("CrewSpawner"));
    }

    [Fact]
    public void TheCrewCallsOutOnceEachTimeAGroupJumps()
    {
        CrewScene("Ann Bonny");
        // A group in the air with no sailor on the gun spot gives no callout.
        FishGroup.groupsInAir.Add(new FishGroup());
        Host.Step();
        Assert.Empty(Sounds("oneshot"));
        FishGroup.groupsInAir.Clear();
        Crew ann = SendTo(0, 0);
        FishGroup.groupsInAir.Add(new FishGroup());
        Host.Step();
        Assert.Contains(BubbleText(ann.gameObject), gunLines);
        // Three seconds with the same group still up give only one GUN sound. Clearing the list
        // and adding a new group gives a second.
        Host.Run(3);
        Assert.Single(Sounds("oneshot"), s => s == "event:/VOICE/Crew/Crew_GUN");
        FishGroup.groupsInAir.Clear();
        Host.Step();
        FishGroup.groupsInAir.Add(new FishGroup());
        Host.Step();
        Assert.Equal(2, Sounds("oneshot").Count(s => s == "event:/VOICE/Crew/Crew_GUN"));
    }

    [Fact]
    public void CheatKeysMakeTheCrewShoutOrIdle()
    {
        CrewScene("Ann Bonny");
        Host.Step();
        Crew ann = SendTo(0, 0);
        Press(KeyCode.S);
        Assert.DoesNotContain("event:/VOICE/Crew/Crew_GUN", Sounds("oneshot"));
        foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.LeftShift }) Host.SetKey(key, true);
        Press(KeyCode.C);
        foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.LeftShift }) Host.SetKey(key, false);
        Press(KeyCode.S);
        Assert.Contains(BubbleText(ann.gameObject), gunLines);
        Assert.Contains("event:/VOICE/Crew/Crew_GUN", Sounds("oneshot"));
        Host.Run(3);
        Press(KeyCode.I);
        Assert.Contains(BubbleText(ann.gameObject), Lines(ann.dialog.IDLE));
        Assert.Contains("event:/VOICE/Crew/Crew_IDLE", Sounds("oneshot"));
        // A line without audio stays up for 4 s.
        ann.dialog.IDLE[0] = ann.dialog.IDLE[1] = "Quiet night.";
        Host.Run(3);
        Press(KeyCode.I);
        Host.Run(3);
        Assert.True(ann.transform.GetChild(4).gameObject.activeSelf);
    }

    [Fact]
    public void GetAudioStripsTheMoodNamesTheSailorAndSplitsOffTheAudio()
    {
        // The mood tag goes, (name) becomes the name, and the text splits at '>'. Without '>' the
        // audio part is "", and with no name given (name) becomes empty.
        Assert.Equal(new[] { "No! They got Ann Bonny!", "event:/VOICE/Crew/Crew_DEATH" },
            CrewDialogs.getAudio("(sad)No! They got (name)!>event:/VOICE/Crew/Crew_DEATH", "Ann Bonny"));
        Assert.Equal(new[] { "Fire, !", "" }, CrewDialogs.getAudio("(angry)(normal)Fire, (name)!"));
    }

    [Fact]
    public void TheBubbleSitsOnTheTextAndGrowsWithItByTheSpot()
    {
        // Made inactive so that Crew is added before the object wakes.
        GameObject sailor = Bubble(Speaker(Make("Ann", default, null, false)));
        Crew crew = sailor.AddComponent<Crew>();
        sailor.SetActive(true);
        Transform bubble = sailor.transform.GetChild(4), text = bubble.Find("Text"), plane = bubble.Find("Plane");
        bubble.gameObject.SetActive(true);
        Assert.Equal(new Vector3(0, 1, 0.1f), plane.localScale);
        text.GetComponent<TextMeshPro>().text = "Aye, Captain!";
        Host.Step();
        // One line at spotti 0 keeps text and plane at y 0 and scales the plane to
        // (0.8125,1,0.125). Two lines at spotti 1 raise both to y 1.5, and the plane's z scale
        // doubles to 0.25.
        Assert.Equal((0f, 0f), (text.localPosition.y, plane.localPosition.y));
        Assert.Equal(new Vector3(0.8125f, 1, 0.125f), plane.localScale);
        crew.spotti = 1;
        text.GetComponent<TextMeshPro>().text = "Aye,\nCaptain!";
        Host.Step();
        Assert.Equal((1.5f, 1.5f), (text.localPosition.y, plane.localPosition.y));
        Assert.Equal(new Vector3(0.5f, 1, 0.25f), plane.localScale);
    }
}
