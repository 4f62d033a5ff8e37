/*
 * Covers fish movement in and out of water, water triggers, splash effects, fish destruction with
 * its loot, and the GenericTools curve and range helpers. Splasher builds a 2-unit box collider
 * with a SplashDetector over an ocean. MoveTo teleports an object to a height and runs the host so
 * the detectors see the crossing. The order of Sounds("oneshot") serves as the record of enter and
 * exit events.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 3, 8 and 35: fish in and out of water, water triggers and splashes, fish destruction, beziers.
public class FishTests : GameTest
{
    static SplashDetector Splasher(SplashDetector.DetectionMode mode, Vector3 euler, float minInterval)
    {
        Ocean();
        Audio();
        // The box spans one unit each way around y 3, so it starts wholly above the water.
        GameObject go = Make("Splasher", new Vector3(0, 3, 0));
        go.transform.rotation = Quaternion.Euler(euler);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        SplashDetector splash = go.AddComponent<SplashDetector>();
        splash.detectionMode = mode;
        splash.minInterval = minInterval;
        return splash;
    }

    static void MoveTo(Component c, float y, float seconds = 0)
    {
        c.transform.position = new Vector3(0, y, 0);
        Host.Run(seconds);
    }

    [Fact]
    public void FishSwimsAheadInWaterAndOutOfWaterFallsTurningWithItsVelocity()
    {
        Ocean();
        GameObject prefab = FishPrefab();
        Fish swimmer = SpawnFish(prefab, new Vector3(0, -5, 0), Vector3.right);
        // Same prefab at two heights: under water it swims ahead, about 10 units in a second; in
        // the air it falls and turns its nose along its velocity within 1°.
        Fish flyer = SpawnFish(prefab, new Vector3(0, 20, 0), Vector3.right);

        Host.Run(1);

        Near(new Vector3(10, -5, 0), swimmer.transform.position, 0.3f);
        Vector3 velocity = flyer.GetComponent<Rigidbody>().velocity;
        Assert.True(velocity.y < -5 && flyer.transform.position.y < 17);
        Assert.InRange(Vector3.Angle(flyer.transform.forward, velocity), 0, 1);
    }

    [Fact]
    public void WaterTriggerSetsAFishInWaterOnlyOnceItIsImmersed()
    {
        Ocean();
        GameObject water = Box("Water", new Vector3(0, -11, 0), new Vector3(100, 20, 100));
        water.GetComponent<BoxCollider>().isTrigger = true;
        water.AddComponent<Water>();
        // The level reads -1 with no fish yet in the trigger.
        Assert.Equal(-1, Water.waterLevel);
        Fish fish = SpawnFish(FishPrefab(), new Vector3(0, -5, 0), Vector3.right);
        // Kinematic, so only MoveTo moves the fish. The private field is read because InWater
        // answers from the ocean instead.
        fish.GetComponent<Rigidbody>().isKinematic = true;
        // InWater's getter asks the ocean; what Water sets is kept in the field.
        FieldInfo field = typeof(Fish).GetField("inWater", BindingFlags.NonPublic | BindingFlags.Instance);
        bool Set() => (bool)field.GetValue(fish);

        Host.Step();
        // At y 5 and y -1.2 the field stays false; only at y -3 is the fish immersed enough to be
        // set in water.
        MoveTo(fish, 5, 0.1f);
        Assert.False(Set());
        MoveTo(fish, -1.2f, 0.5f);
        Assert.False(Set());
        MoveTo(fish, -3, 0.2f);
        Assert.True(Set());
    }

    [Fact]
    public void SplashDetectorSplashesAndSoundsOnCrossingTheSurfaceAtMostOncePerMinInterval()
    {
        SplashDetector splash = Splasher(SplashDetector.DetectionMode.Transform, default, 0.5f);
        splash.splashEffect = Host.MakePrefab("Splash");
        Host.Step();

        // The splash effect appears where the box went down, at (0,-3,0).
        MoveTo(splash, -3, 0.1f);
        GameObject effect = GameObject.Find("Splash(Clone)");
        Near(new Vector3(0, -3, 0), effect.transform.position);
        MoveTo(splash, 3, 1);
        MoveTo(splash, -3, 1);
        MoveTo(splash, 3, 0.1f);

        // Four crossings give three sounds. The first exit comes only 0.1 s after the first entry,
        // inside the 0.5 s minInterval, so it is dropped. The later crossings are a second apart.
        // By the end the splash effect is gone.
        Assert.Equal(new[] { splash.enterWaterSFX, splash.enterWaterSFX, splash.exitWaterSFX }, Sounds("oneshot"));
        Assert.True(effect == null);
    }

    [Theory]
    [InlineData(SplashDetector.DetectionMode.Transform, 0f, 0f, -0.5f, 0f)]
    [InlineData(SplashDetector.DetectionMode.WholeCollider, 0f, 0f, -1.5f, 1f)]
    [InlineData(SplashDetector.DetectionMode.ColliderFront, 90f, 0f, 0.5f, 1f)]
    [InlineData(SplashDetector.DetectionMode.ColliderRight, 0f, 90f, -1.5f, -1f)]
    public void EachDetectionModeMeetsTheSurfaceAtItsOwnPoint(SplashDetector.DetectionMode mode, float pitch, float roll, float entersAt, float leavesAt)
    {
        SplashDetector splash = Splasher(mode, new Vector3(pitch, 0, roll), 0);
        float? enters = null, leaves = null;
        // Steps of 0.5 with one frame each. enters is the first height with one sound and leaves
        // the first with two, so each mode's point of contact shows as a height. minInterval 0
        // drops nothing.
        for (float y = 3; y >= -3; y -= 0.5f)
        {
            MoveTo(splash, y, 1 / 60f);
            if (enters == null && Sounds("oneshot").Count == 1) enters = y;
        }
        for (float y = -3; y <= 3; y += 0.5f)
        {
            MoveTo(splash, y, 1 / 60f);
            if (leaves == null && Sounds("oneshot").Count == 2) leaves = y;
        }
        Assert.Equal(entersAt, enters);
        Assert.Equal(leavesAt, leaves);
        Assert.Equal(splash.exitWaterSFX, Sounds("oneshot").Last());
    }

    [Fact]
    public void HitsBringTheFishDownAndItBreaksIntoLootOfItsSizeAndParts()
    {
        Ocean();
        Camera cam = MainCamera(new Vector3(0, 5, -60));
        Audio();
        GameObject prefab = FishPrefab(100, 2);
        droploot loot = prefab.GetComponent<droploot>();
        loot.prefabs = new[] { Host.MakePrefab("Loot1").AddComponent<Rigidbody>(), Host.MakePrefab("Loot2").AddComponent<Rigidbody>() };
        // Equal bounds fix the drop at exactly two pieces.
        loot.minLootDrop = loot.maxLootDrop = 2;
        loot.explodeEffect = Host.MakePrefab("Boom");
        Fish fish = SpawnFish(prefab, new Vector3(0, -5, 0), Vector3.right);
        Transform body = fish.transform.Find("Body");
        loot = fish.GetComponent<droploot>();
        Host.Step();

        // 100 HP less 60 leaves 40 and no explosion. The second hit of 60 kills the fish.
        loot.hitTheFish(60);
        Assert.Equal(40, loot.HP);
        Assert.Null(GameObject.Find("Boom(Clone)"));
        Vector3 at = fish.transform.position;
        loot.hitTheFish(60);

        // Death plays one destroy sound and explodes at the fish's spot. It drops two of the
        // second loot prefab only, frees the body with physics on and disables all colliders; the
        // camera shakes next step.
        Assert.Equal(new[] { "event:/SFX/Fishes/FishDestroy02" }, Sounds("oneshot"));
        Assert.Equal(at, GameObject.Find("Boom(Clone)").transform.position);
        Assert.Equal(2, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Loot2(Clone)"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "Loot1(Clone)");
        Assert.True(body.parent == null && !body.GetComponent<Rigidbody>().isKinematic);
        Assert.All(fish.GetComponentsInChildren<BoxCollider>().Append(body.GetComponent<BoxCollider>()), c => Assert.False(c.enabled));
        Vector3 camAt = cam.transform.position;
        Host.Step();
        Assert.Equal(50, cam.GetComponent<CameraShake>().frequency);
        Assert.NotEqual(camAt, cam.transform.position);

        // After 4 s the body, the fish and the effect are all destroyed.
        Host.Run(4);
        Assert.True(body == null && fish == null);
        Assert.Null(GameObject.Find("Boom(Clone)"));
    }

    [Fact]
    public void BeziersRunThroughTheirRoutesFourPointsWithTheirMeasuredLength()
    {
        Transform line = Route("Line", Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0));
        GenericTools.Bezier straight = GenericTools.BezierFromRoute(line);
        Assert.True(straight.initialized);
        Assert.Equal(3, straight.length, 3);
        // A straight route of length 3: t 0.5 is x 1.5, and (2.25,4,0) projects onto x 2.25, which
        // is t 0.75.
        Near(new Vector3(1.5f, 0, 0), GenericTools.GetBezierPosition(line, 0.5f));
        Assert.Equal(0.75f, GenericTools.GetClosestLerp(straight, new Vector3(2.25f, 4, 0)), 3);

        GenericTools.Bezier arc = GenericTools.BezierFromRoute(Route("Arc", new Vector3(15, -5, 0), new Vector3(10, 15, 0), new Vector3(-10, 15, 0), new Vector3(-15, -5, 0)));
        Near(new Vector3(15, -5, 0), GenericTools.GetBezierPosition(arc, 0));
        // The cubic midpoint is (P0+3P1+3P2+P3)/8: x (15+30-30-15)/8 = 0, y (-5+45+45-5)/8 = 10.
        Near(new Vector3(0, 10, 0), GenericTools.GetBezierPosition(arc, 0.5f));
        Near(new Vector3(-15, -5, 0), GenericTools.GetBezierPosition(arc, 1));
        Assert.InRange(arc.length, 40, 50);
    }

    [Fact]
    public void IndexOfFindsTheObjectAndRangeIncludesOnlyItsInside()
    {
        GameObject[] items = { Make("A"), Make("B"), Make("C") };
        Assert.Equal(1, GenericTools.GetIndexOf(items, items[1]));

        RangeFloat range = new RangeFloat(-45, 110);
        Assert.True(range.Includes(0));
        // Includes is exclusive at both ends: -45 and 110 are outside, as is -50.
        Assert.False(range.Includes(-45) || range.Includes(110) || range.Includes(-50));
    }
}
