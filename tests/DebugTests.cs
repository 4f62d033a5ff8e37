/*
 * Drives the cheat keys of DebugBinds and Cheats and several small behaviours, with each fact
 * building only the objects it needs and stepping the host. Chord enters key combinations by
 * holding every key for one frame and releasing them for the next. Most facts check object state;
 * one times a frame with a Stopwatch, and others read the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Jobs 32 (debug binds, cheats and test scripts) and 34 (small behaviours).
public class DebugTests : GameTest
{
    /// <summary>
    /// Keys are pressed in one frame and released in the next, so a script sees the whole
    /// combination held at once.
    /// </summary>
    static void Chord(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) Host.SetKey(k, true);
        Host.Step();
        foreach (KeyCode k in keys) Host.SetKey(k, false);
        Host.Step();
    }

    [Fact]
    public void DebugBindsWorkOnlyInCheatMode()
    {
        GamDataCollector data = Collector();
        Man_SpawnControl men = Make("CrewSpawner").AddComponent<Man_SpawnControl>();
        // Disabled so the spawner never acts; the cheat only needs its crewMember list.
        men.enabled = false;
        men.crewMember.Add(new CrewMember_variable { name = "Aku" });
        Camera cam = MainCamera(new Vector3(0, 0, -60), Ship());
        cam.gameObject.AddComponent<CameraControl>().enabled = false;
        Audio();
        Captain();
        Make("CrewDialogs").AddComponent<CrewDialogs>();
        GameController game = Make("GameController").AddComponent<GameController>();
        game.cursorTexture = new Texture2D(32, 32);
        Rigidbody loot = Host.MakePrefab("Loot").AddComponent<Rigidbody>();
        game.loot = new[] { loot, loot, loot, loot };
        game.fisu = Host.MakePrefab("Fisu");
        DebugBinds binds = Make("DebugBinds").AddComponent<DebugBinds>();
        data.pingerType = 2;
        Host.SetMousePosition(new Vector3(960, 540, 0));

        // F5 before cheat mode must not save.
        Press(KeyCode.F5);
        Assert.DoesNotContain("SaveGame", Log);
        Chord(KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.LeftShift, KeyCode.C);
        Assert.True(binds.cheatMode);

        // Save with pingerType 2, change it, then load. The loaded value is 2 again, and camPos
        // holds the camera position at z -60.
        Press(KeyCode.F5);
        data.pingerType = 3;
        Press(KeyCode.F6);
        Assert.Equal(2, data.pingerType);
        Assert.Equal(new Vector3(0, 0, -60), data.camPos);

        // F8 swaps the follow and scroll scripts for free CameraControl.
        Press(KeyCode.F8);
        Assert.False(cam.GetComponent<FollowTarget_X_Y>().enabled || cam.GetComponent<Camera_scroll>().enabled);
        Assert.True(cam.GetComponent<CameraControl>().enabled);

        // F12 makes four loot clones, one for each of the four game.loot entries. F places a Fisu
        // clone at (100,100,100).
        Press(KeyCode.F12);
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Loot(Clone)"));
        Press(KeyCode.F);
        Assert.Equal(new Vector3(100, 100, 100), GameObject.Find("Fisu(Clone)").transform.position);

        GameObject sailor = Speaker(Make("Aku", new Vector3(0, 2, 0), men.transform));
        Crew aku = sailor.AddComponent<Crew>();
        aku.name = "Aku";
        aku.dialog = ScriptableObject.CreateInstance<CrewVoiceLines>();
        aku.dialog.GUN.Add("Fire!");
        // K+Y+S kills the named sailor: his record is marked dead, his object is destroyed, and a
        // death sound plays.
        Chord(KeyCode.K, KeyCode.Y, KeyCode.S);
        Assert.False(men.crewMember[0].alive);
        Assert.False(sailor);
        Assert.Contains(Sounds("oneshot"), s => s.StartsWith("event:/SFX/Crew/Death0"));
    }

    [Fact]
    public void CheatKeysSetThePingerType()
    {
        GamDataCollector data = Collector();
        Make("Cheats").AddComponent<Cheats>();
        // Number keys set pingerType to that number directly.
        Press(KeyCode.Alpha3);
        Assert.Equal(3, data.pingerType);
        Press(KeyCode.Alpha2);
        Assert.Equal(2, data.pingerType);
        Press(KeyCode.Alpha1);
        Assert.Equal(1, data.pingerType);
    }

    [Fact]
    public void SleeperStallsEachFrame()
    {
        Make("Sleeper").AddComponent<Sleeper>()._sleepMs = 30;
        // The first step lets Sleeper start, so only the timed second frame is measured; it must
        // take at least 30 ms.
        Host.Step();
        Stopwatch watch = Stopwatch.StartNew();
        Host.Step();
        Assert.True(watch.ElapsedMilliseconds >= 30);
    }

    [Fact]
    public void LineReaderLogsALineOfTheDialogs()
    {
        // The game reads Assets/Seldefen/Dialogs.txt from its working directory; the build puts it
        // beside the assemblies.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Make("Reader").AddComponent<LineReaderTest>();
        Host.Step();
        string[] lines = File.ReadAllLines("Assets/Seldefen/Dialogs.txt");
        // The last logged line, with any '\r' cut off, must be one of the file's lines.
        Assert.Contains(Log.TrimEnd().Split('\n').Last().TrimEnd('\r'), lines);
    }

    [Fact]
    public void TestSurfaceSitsOnTheWater()
    {
        Ocean().transform.position = new Vector3(0, 2.5f, 0);
        GameObject buoy = Make("Buoy", new Vector3(3, 10, 4));
        buoy.AddComponent<TestSurface>();
        Host.Step();
        // The buoy drops to the ocean height 2.5 and keeps its x and z; the height is also logged.
        Assert.Equal(new Vector3(3, 2.5f, 4), buoy.transform.position);
        Assert.Contains("2.5", Log);
    }

    [Fact]
    public void JumpPlaceholderMovesItsTestObjectAlongTheArc()
    {
        // Created inactive so that every reference is set before the component runs.
        kalahyppyPlaceHolder jump = Make("Jump", default, null, false).AddComponent<kalahyppyPlaceHolder>();
        jump.start = Make("Start");
        jump.finish = Make("Finish", new Vector3(10, 0, 0));
        jump.control = Make("Control");
        jump.test = Make("Fish");
        jump.gameObject.SetActive(true);
        Host.Run(0.5f);
        // After 0.5 s the test object is expected near (5,2.5,0), above the straight line; after
        // 1.1 s in all it rests exactly on the finish.
        Near(new Vector3(5, 2.5f, 0), jump.test.transform.position);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(10, 0, 0), jump.test.transform.position);
    }

    [Fact]
    public void RagdollCollidersWakeWhenItIsEnabled()
    {
        GameObject body = Make("Body", default, null, false);
        BoxCollider hull = body.AddComponent<BoxCollider>();
        BoxCollider limb = Box("Limb", default, Vector3.one, body.transform).GetComponent<BoxCollider>();
        Ragdoll ragdoll = body.AddComponent<Ragdoll>();
        ragdoll.enabled = false;
        body.SetActive(true);
        // On activation a disabled Ragdoll still turns both colliders off. Enabling it destroys
        // the body's own collider and turns the limb's back on.
        Assert.False(hull.enabled || limb.enabled);

        ragdoll.enabled = true;
        Host.Step();
        Assert.False(hull);
        Assert.True(limb.enabled);
    }

    [Fact]
    public void ResetOnLoadHoldsTheBodyBriefly()
    {
        Rigidbody body = Make("Crate", new Vector3(0, 5, 0)).AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = new Vector3(5, 0, 0);
        body.constraints = RigidbodyConstraints.FreezeRotationX;
        body.gameObject.AddComponent<ResetOnLoad>();
        // After one step the body has not moved despite its velocity and is fully frozen. After
        // 0.15 s its own constraints come back.
        Host.Step();
        Assert.Equal(new Vector3(0, 5, 0), body.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, body.constraints);
        Host.Run(0.15f);
        Assert.Equal(RigidbodyConstraints.FreezeRotationX, body.constraints);
    }

    [Fact]
    public void EngineRunsWhileItsControlIsEnabled()
    {
        Animator ship = Make("ShipWhitebox").AddComponent<Animator>();
        EngineControl engine = Make("Engine").AddComponent<EngineControl>();
        // EngineRunning follows whether EngineControl is enabled.
        Assert.True(ship.GetBool("EngineRunning"));
        engine.enabled = false;
        Assert.False(ship.GetBool("EngineRunning"));
    }

    [Fact]
    public void FontBevelSweepsAndResetsOnQuit()
    {
        TextMeshProUGUI title = Make("Title").AddComponent<TextMeshProUGUI>();
        title.gameObject.AddComponent<FontBevel>();
        Host.Run(1);
        // The bevel offset is -0.2 after 1 s, between -0.5 and -0.4 after 3.5 s, and -0.5 again
        // after quitting.
        Assert.Equal(-0.2f, title.materialForRendering.GetFloat("_BevelOffset"), 3);
        Host.Run(2.5f);
        Assert.InRange(title.materialForRendering.GetFloat("_BevelOffset"), -0.5f, -0.4f);
        Host.Quit();
        Assert.Equal(-0.5f, title.materialForRendering.GetFloat("_BevelOffset"));
    }

    [Fact]
    public void FishHitBoxFacesTheCamera()
    {
        Camera cam = MainCamera(new Vector3(0, 0, -10));
        Transform box = Make("HitBox").AddComponent<FishHitBox>().transform;
        Host.Step();
        // The box's forward points at the camera: back toward z -10, then right once the camera
        // moves to x 10.
        Near(Vector3.back, box.forward);
        cam.transform.position = new Vector3(10, 0, 0);
        Host.Step();
        Near(Vector3.right, box.forward);
    }

    [Fact]
    public void GunFollowsItsStand()
    {
        GameObject stand = Make("GunStand");
        GunParentFollower gun = Make("Gun").AddComponent<GunParentFollower>();
        gun.gunStand = stand;
        stand.transform.position = new Vector3(1, 2, 3);
        stand.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Step();
        // After one step the gun copies the stand's position and rotation.
        Assert.Equal(stand.transform.position, gun.transform.position);
        Assert.Equal(stand.transform.rotation, gun.transform.rotation);
    }
}
