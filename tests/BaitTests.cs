/*
 * Drives lure and fish scenes through Host frames and checks the bait's fall and sink, which fish
 * it takes, its click and explosion, the boss sound and event, and the grouped jump that follows.
 * BaitAt lays down the ocean, a camera following the ship, audio, the game master and the
 * collector before it adds the lure. Shoal adds fish around the lure. Results are read from
 * positions, each fish's emission colour, the logged sounds, and the events heard through
 * listeners.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 5 and 6: baiting, grouping and jumps.
public class BaitTests : GameTest
{
    // The dropped lure's bait with what it reaches: the following camera, audio, game master and game data.
    static Bait BaitAt(Vector3 at, int act = 1)
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60), Ship());
        Audio();
        Master();
        Collector().currentAct = act;
        // The lure is built inactive and switched on last, once its Animator, Bait and particle
        // prefab are in place.
        GameObject lure = Make("Lure", at, null, false);
        lure.AddComponent<Animator>();
        Bait bait = lure.AddComponent<Bait>();
        bait.particleEffect = Host.MakePrefab("Shield");
        lure.SetActive(true);
        return bait;
    }

    static List<Fish> Shoal(float speed, params Vector3[] at)
    {
        GameObject prefab = FishPrefab();
        // Every fish spawned from this prefab starts from a top speed range whose two ends are
        // equal.
        prefab.GetComponent<Fish>().profile.maxSpeed = new RangeFloat(speed, speed);
        return at.Select(p => SpawnFish(prefab, p, Vector3.right)).ToList();
    }

    /// <summary>
    /// Reading materials gives the renderer its own copies, made on first access, so this reads the
    /// emission colour of this fish's copy of its second material.
    /// </summary>
    static Color Glow(Fish fish) => fish.transform.GetChild(0).GetComponent<Renderer>().materials[1].GetColor("_EmissionColor");

    [Fact]
    public void BaitFallsThenSinksAtFloatSpeedTakingFishInRangeUpToMaxBaited()
    {
        Bait bait = BaitAt(new Vector3(0, 5, 0));
        GameMaster.instance.maxBaited = 2;
        List<Fish> fish = Shoal(0, new Vector3(0, -3, 9), new Vector3(3, -3, 0), new Vector3(-3, -3, 0), new Vector3(8, -3, 0));

        // After half a second the lure has dropped only 1.1 to 1.4 units from its start at 5, and
        // no fish is aggroed yet.
        Host.Run(0.5f);
        Assert.InRange(bait.transform.position.y, 3.6f, 3.9f);
        Assert.False(Fish.AnyFishAggroed());
        // Three seconds in, the lure sinks at a steady 3 units per second: one more second lowers
        // it by exactly 3, to two decimals.
        Host.Run(2.5f);
        float y = bait.transform.position.y;
        Host.Run(1);
        Assert.Equal(y - 3, bait.transform.position.y, 2);

        // A taken fish glows with yellow plus red, doubled. With maxBaited at 2 only the first two
        // fish glow, and the others keep the default colour, all zero.
        Color taken = (Color.yellow + Color.red) * 2;
        Assert.Equal(new[] { taken, taken, default, default }, fish.Select(Glow));
    }

    [Fact]
    public void AClickEndsTheBaitAndItsAnimationEventsShakeAndExplodeIt()
    {
        // The lure starts at -20 with two fish a unit below it, and the camera follows the bait so
        // that its release can be checked.
        Bait bait = BaitAt(new Vector3(0, -20, 0));
        Make("BaitControl").AddComponent<BaitControl>();
        GameMaster.instance.maxBaited = 1;
        List<Fish> fish = Shoal(0, new Vector3(2, -21, 0), new Vector3(-2, -21, 0));
        Camera_scroll scroll = Camera.main.GetComponent<Camera_scroll>();
        scroll.followBait = true;
        scroll.followTarget = bait.gameObject;

        // A click, with BaitControl in the scene, sets the lure's LureClick parameter.
        Click(new Vector3(100, 100, 0));
        Assert.True(bait.GetComponent<Animator>().GetBool("LureClick"));

        // spawnParticle and destroyBait are called directly here. The first shakes the camera at
        // frequency 50 and places a Shield clone at the lure.
        bait.spawnParticle();
        Assert.Equal(50, Camera.main.GetComponent<CameraShake>().frequency);
        GameObject shield = GameObject.Find("Shield(Clone)");
        Assert.Equal(bait.transform.position, shield.transform.position);

        float y = bait.transform.position.y;
        // Destroying the bait stops the camera following it and sets the follow distance to the
        // lure's depth. It also bait-marks both fish with red doubled, though maxBaited is 1, and
        // plays one underwater explosion.
        bait.destroyBait();
        Assert.False(scroll.followBait);
        Assert.Equal(y, Camera.main.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance);
        Assert.All(fish, f => Assert.True(f.baited && Glow(f) == Color.red * 2));
        Assert.Equal(new[] { "event:/SFX/Weapons/ExplosionUnderWater01" }, Sounds("oneshot"));
        // The lure is gone after one frame, while the shield clone outlives it and is gone within
        // six seconds.
        Host.Step();
        Assert.True(bait == null);
        Host.Run(6);
        Assert.True(shield == null);
    }

    [Theory]
    [InlineData(3, -150, true)]
    [InlineData(2, -150, false)]
    [InlineData(3, -50, false)]
    public void TheBossIsHeardAfterTheExplosionFromActThreeWhenDeep(int act, float y, bool heard)
    {
        // The distant boss sound is expected only for act 3 at -150. Act 2 at that depth, or act 3
        // at -50, stay silent.
        Bait bait = BaitAt(new Vector3(0, y, 0), act);
        Host.Step();
        bait.destroyBait();
        Assert.Equal(heard, Sounds("oneshot").Contains("event:/SFX/Fishes/FishSoundBossDistant01"));
    }

    [Fact]
    public void ABaitSinkingBelowMinusHundredRaisesTheBossEventOnceAndEnds()
    {
        Bait bait = BaitAt(new Vector3(0, -99, 0));
        bait.triggerBossEvent = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        int raised = 0;
        bait.triggerBossEvent.listeners += () => raised++;

        // No event after 0.2 s, then exactly one by 2.2 s: the lure passes -100 in between, the
        // event is not repeated, and LureClick is set to end the bait.
        Host.Run(0.2f);
        Assert.Equal(0, raised);
        Host.Run(2);
        Assert.Equal(1, raised);
        Assert.True(bait.GetComponent<Animator>().GetBool("LureClick"));
    }

    [Fact]
    public void GroupedFishJumpOneByOneAlongTheRoutesBetweenJumpStartAndJumpEnd()
    {
        // Three fish with top speed 10 gather on a lure at (20, -10). At jumpStart the listener
        // records whether any fish is already above the water; at jumpEnd, whether any fish on its
        // Bézier still is.
        Bait bait = BaitAt(new Vector3(20, -10, 0));
        List<Fish> fish = Shoal(10, new Vector3(18, -10, 0), new Vector3(22, -11, 0), new Vector3(20, -8, 0));
        EventList events = GameMaster.instance.eventList;
        var heard = new List<string>();
        Listen(events.jumpStart, () => heard.Add("start " + Fish.allFish.Any(f => f.transform.position.y > 0)));
        Listen(events.jumpEnd, () => heard.Add("end " + Fish.allFish.Any(f => f.OnBezier && f.transform.position.y > 0)));
        Host.Step();
        bait.destroyBait();

        // peaks keeps each fish's first frame at or past the middle of its jump curve, and landed
        // keeps its position on the first frame it counts as jumped. The loop runs 1500 frames.
        var peaks = new Dictionary<Fish, int>();
        var landed = new Dictionary<Fish, Vector3>();
        for (int frame = 0; frame < 60 * 25; frame++)
        {
            Host.Step();
            foreach (Fish f in fish.Where(f => f.OnBezier && f.GetJumpBezier().lastLerp >= 0.5f)) peaks.TryAdd(f, frame);
            foreach (Fish f in fish.Where(f => f.jumped)) landed.TryAdd(f, f.transform.position);
        }

        // One start and one end for the whole group: some fish is airborne at the start, and none
        // is left in the air at the end.
        Assert.Equal(new[] { "start True", "end False" }, heard);
        List<int> order = peaks.Values.OrderBy(p => p).ToList();
        Assert.Equal(3, order.Count);
        // Each fish reaches its jump's peak at least the time its length takes after the one before.
        Assert.True(order[1] - order[0] >= 11 && order[2] - order[1] >= 11, string.Join(",", order));
        // Each fish's run-up ends where its jump begins, and the jump ends at the fourth point of
        // one of the master's routes. The fish lands within 0.3 of that end.
        Assert.All(fish, f =>
        {
            GenericTools.Bezier jump = f.GetJumpBezier();
            Near(f.GetRunUpBezier().endPoint, jump.startPoint);
            Assert.Contains(GameMaster.instance.routes, r => r.GetChild(3).position == jump.endPoint);
            Near(jump.endPoint, landed[f], 0.3f);
        });
    }

    [Fact]
    public void TheGroupJumpsOnlyOnceEveryFishIsWithinGroupingDistance()
    {
        Bait bait = BaitAt(new Vector3(20, -10, 0));
        // Range 50 reaches both fish, which start 40 apart on either side of the lure.
        bait.range = 50;
        List<Fish> fish = Shoal(10, new Vector3(20, -10, 0), new Vector3(-20, -10, 0));
        Host.Step();
        bait.destroyBait();

        // Two seconds in, the far fish is still more than 10 from the lure. Up to 600 frames are
        // then stepped until some fish is grouped, and at that point both must be within 15 of the
        // lure.
        Host.Run(2);
        Assert.True(Vector2.Distance(fish[1].transform.position, new Vector2(20, -10)) > 10);
        for (int frame = 0; frame < 600 && !fish.Any(f => f.grouped); frame++) Host.Step();
        Assert.Contains(fish, f => f.grouped);
        Assert.All(fish, f => Assert.InRange(Vector2.Distance(f.transform.position, new Vector2(20, -10)), 0, 15));
    }

    [Fact]
    public void AJumpEndsWhenItsLastFishInTheAirDiesAlsoAfterAReloadInMidJump()
    {
        // The first pass loses the game in mid-jump and runs one frame. The second pass builds the
        // scene again and kills its only fish in the air.
        for (int scene = 0; scene < 2; scene++)
        {
            Bait bait = BaitAt(new Vector3(20, -10, 0));
            Fish fish = Shoal(10, new Vector3(20, -10, 0))[0];
            fish.GetComponent<droploot>().explodeEffect = Host.MakePrefab("Boom");
            var heard = new List<string>();
            Listen(GameMaster.instance.eventList.jumpStart, () => heard.Add("start"));
            Listen(GameMaster.instance.eventList.jumpEnd, () => heard.Add("end"));
            Host.Step();
            bait.destroyBait();
            // Frames run until jumpStart is heard or 20 seconds pass.
            for (int frame = 0; frame < 60 * 20 && heard.Count == 0; frame++) Host.Step();
            if (scene == 0)
            {
                GamDataCollector.instance.LoseGame();
                Host.Step();
                continue;
            }

            // A hit of 1000 kills the lone fish while it is airborne. A quarter second later it is
            // still on its curve and out of the water, and jumpEnd has followed jumpStart.
            fish.GetComponent<droploot>().hitTheFish(1000);
            Host.Run(0.25f);
            Assert.True(fish.OnBezier && !fish.InWater);
            Assert.Equal(new[] { "start", "end" }, heard);
        }
    }

    [Fact]
    public void EventListenerPassesTheGameEventOnOnlyWhileEnabled()
    {
        Valnolio.GameEvent gameEvent = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        int heard = 0;
        // Listen returns the EventListener it adds; once that listener is disabled, the second
        // Invoke is not passed on.
        EventListener listener = Listen(gameEvent, () => heard++);
        gameEvent.Invoke();
        listener.enabled = false;
        gameEvent.Invoke();
        Assert.Equal(1, heard);
    }
}
