using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Crest;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests' shared host: each test starts from an empty engine and builds the objects that a scene
// would hold, with the game's own components joined as the game joins them. A test fails when the
// game's code throws (the engine only logs that), unless it says errors are expected.
public abstract class GameTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected bool allowErrors;

    protected GameTest()
    {
        Host.Reset();
        Console.SetOut(log);
        FishGroup.groupsInAir.Clear();
        cannon.blockedTime = -99;
        UISfx.HoverCount = 0;
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(console);
        if (!allowErrors) Assert.DoesNotContain("Exception", log.ToString());
    }

    // What the game logged so far.
    protected string Log => log.ToString();

    // The paths the audio stand-in recorded for an action ("start", "stop", "oneshot").
    protected static List<string> Sounds(string action) =>
        Host.Sounds.Where(s => s.Action == action).Select(s => s.Path).ToList();

    protected static void Click(Vector3 screen, int button = 0)
    {
        Host.SetMousePosition(screen);
        Host.SetMouseButton(button, true);
        Host.Step();
        Host.SetMouseButton(button, false);
        Host.Step();
    }

    protected static void Press(KeyCode key)
    {
        Host.SetKey(key, true);
        Host.Step();
        Host.SetKey(key, false);
        Host.Step();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"{actual} is not {expected}");

    protected static Vector3 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    protected static GameObject Make(string name, Vector3 position = default, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (!active) go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    protected static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        GameObject go = Make(name, position, parent);
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    protected static OceanRenderer Ocean() => Make("Ocean").AddComponent<OceanRenderer>();

    // The main camera as the scene holds it; with follow, also the ship follow and scroll of job 22.
    protected static Camera MainCamera(Vector3 position, GameObject follow = null)
    {
        GameObject cam = Make("Main Camera", position);
        cam.tag = "MainCamera";
        cam.AddComponent<CameraShake>();
        cam.AddComponent<FilterChanger>();
        if (follow != null)
        {
            cam.AddComponent<Camera_scroll>();
            FollowTarget_X_Y target = cam.AddComponent<FollowTarget_X_Y>();
            target.TargetObj_Player = follow;
            target.Follow_Y_Distance = position.y - follow.transform.position.y;
            target.Follow_Z_Distance = position.z - follow.transform.position.z;
        }
        return cam.AddComponent<Camera>();
    }

    protected static GameObject Ship()
    {
        GameObject ship = Make("SS_Hope");
        Rigidbody rb = ship.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezeAll;
        return ship;
    }

    // The ship and the AudioManager that starts its ambience on it.
    protected static AudioManager Audio()
    {
        if (GameObject.Find("SS_Hope") == null) Ship();
        return Make("AudioManager").AddComponent<AudioManager>();
    }

    protected static Transform Route(string name, params Vector3[] points)
    {
        Transform route = Make(name).transform;
        string[] names = { "StartPoint", "StartControl", "EndControl", "EndPoint" };
        for (int i = 0; i < points.Length; i++) Make(names[i], points[i], route);
        return route;
    }

    // The GameMaster with its group point, two jump routes over the ship and the jump events.
    protected static GameMaster Master()
    {
        GameMaster master = Make("GameMaster").AddComponent<GameMaster>();
        master.groupPoint = Make("GroupPoint", new Vector3(20, -10, 0)).transform;
        master.routes = new[]
        {
            Route("Jump1", new Vector3(15, -5, 0), new Vector3(10, 15, 0), new Vector3(-10, 15, 0), new Vector3(-15, -5, 0)),
            Route("Jump2", new Vector3(12, -5, 0), new Vector3(8, 12, 0), new Vector3(-8, 12, 0), new Vector3(-12, -5, 0))
        };
        master.eventList = ScriptableObject.CreateInstance<EventList>();
        master.eventList.jumpStart = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        master.eventList.jumpEnd = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        return master;
    }

    // A fish prefab: Fish with its profile, droploot, Rigidbody and BoxCollider; child 0 the body
    // renderer (body and emission materials) as a loose part, child 1 the "fish"-tagged hit box.
    protected static GameObject FishPrefab(float health = 100, int size = 1)
    {
        GameObject fish = Host.MakePrefab("Fish");
        GameObject body = Make("Body", default, fish.transform);
        body.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Fish")), new Material(Shader.Find("Glow")) };
        body.AddComponent<Rigidbody>().isKinematic = true;
        body.AddComponent<BoxCollider>();
        GameObject hitBox = Make("HitBox", default, fish.transform);
        hitBox.tag = "fish";
        hitBox.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);

        Rigidbody rb = fish.AddComponent<Rigidbody>();
        rb.useGravity = false;
        fish.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        droploot loot = fish.AddComponent<droploot>();
        loot.fishSize = size;
        loot.prefabs = new Rigidbody[0];
        loot.partDistance = 30;
        FishProfile profile = ScriptableObject.CreateInstance<FishProfile>();
        profile.maxHealth = health;
        profile.maxSpeed = new RangeFloat(10, 10);
        fish.AddComponent<Fish>().profile = profile;
        return fish;
    }

    protected static Fish SpawnFish(GameObject prefab, Vector3 position, Vector3 forward)
    {
        GameObject fish = UnityEngine.Object.Instantiate(prefab, position, Quaternion.LookRotation(forward));
        fish.GetComponent<Fish>().InitializeSpawned();
        return fish.GetComponent<Fish>();
    }

    // A speaker's object: children 0–3 and the speech bubble as child 4, its text in a TextMeshPro.
    protected static GameObject Speaker(GameObject speaker)
    {
        for (int i = 0; i < 4; i++) Make("Part" + i, speaker.transform.position, speaker.transform);
        GameObject bubble = Make("Bubble", speaker.transform.position, speaker.transform);
        Make("Text", speaker.transform.position, bubble.transform).AddComponent<TextMeshPro>();
        bubble.SetActive(false);
        return speaker;
    }

    protected static string BubbleText(GameObject speaker) =>
        speaker.transform.GetChild(4).GetComponentInChildren<TextMeshPro>(true).text;

    // The captain with the voice lines of src/Resources.
    protected static CaptainDialog Captain()
    {
        GameObject captain = Speaker(Make("Captain", new Vector3(0, 5, 0), null, false));
        CaptainDialog dialog = captain.AddComponent<CaptainDialog>();
        dialog.dialog = ScriptableObject.CreateInstance<CaptainVoiceLines>();
        dialog.dialog.voiceLines = "CaptainVoiceLines";
        captain.SetActive(true);
        return dialog;
    }

    // An EventListener in the scene that passes gameEvent on to heard.
    protected static EventListener Listen(Valnolio.GameEvent gameEvent, UnityAction heard)
    {
        EventListener listener = Make("Listener", default, null, false).AddComponent<EventListener>();
        listener.listenTo = gameEvent;
        listener.response = new UnityEvent();
        listener.response.AddListener(heard);
        listener.gameObject.SetActive(true);
        return listener;
    }

    // A GamDataCollector that only holds the game's data (its own Start and Update don't run).
    protected static GamDataCollector Collector()
    {
        GamDataCollector data = Make("GameData").AddComponent<GamDataCollector>();
        data.enabled = false;
        data.mainMenu = Make("MainMenu", default, null, false);
        return data;
    }
}
