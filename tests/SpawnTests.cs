/*
 * Checks the fish spawner by building a spawner with one SpawnerProfile per pinger level,
 * advancing simulated time with Host.Run, then reading the static Fish.allFish list and the
 * recorded sounds. Spawner builds the object inactive so that each test's setup callback can
 * change fields before activation starts spawning. Kinds supplies prefabs with distinct names, so
 * a clone's name shows which kind was drawn. Sea places the ocean and a camera at (0, 5, -60), and
 * each test then asserts counts, names, positions or removal after a set number of simulated
 * seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 and 2: the game start and fish spawning.
public class SpawnTests : GameTest
{
    /// <summary>
    /// Uses three copies of one prefab and gives all three profiles the same weights, so the pinger
    /// level makes no difference to what is drawn.
    /// </summary>
    FishSpawner Spawner(GameObject prefab, params float[] weights) =>
        Spawner(new[] { prefab, prefab, prefab }, null, weights, weights, weights);

    // A spawner with a profile per pinger level (spawnWeights[level]), set up before it is enabled.
    FishSpawner Spawner(GameObject[] prefabs, Action<FishSpawner> setup, params float[][] weights)
    {
        // The object is created inactive, so that prefabs, profiles and the setup callback's
        // changes are all in place before SetActive(true) enables the spawner.
        GameObject go = Make("FishSpawner", default, null, false);
        FishSpawner spawner = go.AddComponent<FishSpawner>();
        spawner.fishPrefabs = prefabs;
        spawner.spawnerProfiles = weights.Select(w =>
        {
            SpawnerProfile profile = ScriptableObject.CreateInstance<SpawnerProfile>();
            // The range is zero-width, so spawn timing cannot vary between runs and the fish
            // counts asserted after Host.Run stay fixed.
            profile.spawnRate = new RangeFloat(1f, 1f);
            profile.spawnWeights = w;
            return profile;
        }).ToArray();
        // Runs while the object is still inactive; the callback may change spawner fields or the
        // profiles just built, as the weight test does with spawnerProfiles[0].
        setup?.Invoke(spawner);
        go.SetActive(true);
        return spawner;
    }

    // Fish prefabs named Fish0, Fish1, … whose swarms are of the given size.
    static GameObject[] Kinds(int count, float swarm = 1)
    {
        GameObject[] kinds = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            kinds[i] = FishPrefab();
            kinds[i].name = "Fish" + i;
            // The swarm range is zero-width, so every spawn of this kind gets exactly the same
            // swarm size.
            kinds[i].GetComponent<Fish>().profile.swarmSize = new RangeFloat(swarm, swarm);
        }
        return kinds;
    }

    static void Sea()
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
    }

    [Fact]
    public void GameStartPlaysTheAmbienceAndSpawnsSwimmingFish()
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
        Audio();
        Master();
        // Weights 1, 0, 0 on every profile mean only the first prefab slot is ever drawn.
        Spawner(FishPrefab(), 1, 0, 0);

        Host.Run(3);

        // The recorded start actions must be exactly these four paths, in this order.
        Assert.Equal(new[] { "event:/SFX/Environment/OceanStorm01", "event:/SFX/Ship/CreakShip", "event:/MUSIC/Strings", "snapshot:/Surface" }, Sounds("start"));
        Assert.NotEmpty(Fish.allFish);
        Fish fish = Fish.allFish[0];
        Vector3 before = fish.transform.position;
        Host.Run(1);
        // Moving more than one unit in one simulated second shows that the fish swims and was not
        // just placed.
        Assert.True(Vector3.Distance(before, fish.transform.position) > 1f);
    }

    /// <summary>
    /// Each profile weights only one kind, so the pinger level picks spawnerProfiles[level]. Level
    /// 7 lies past the last profile (index 2) and still yields kind 2, which shows the level is
    /// clamped to the profile count.
    /// </summary>
    [Theory]
    [InlineData(2, 1)]
    [InlineData(0, 0)]
    [InlineData(7, 2)]
    public void TheProfileOfThePingerLevelChoosesTheKindClampedToTheProfiles(int pinger, int kind)
    {
        Sea();
        Collector().pingerType = pinger;
        FishSpawner spawner = Spawner(Kinds(3), null, new[] { 1f, 0, 0 }, new[] { 0, 1f, 0 }, new[] { 0, 0, 1f });
        // Enabled again, it spawns at once and runs one spawn loop.
        spawner.enabled = false;
        spawner.enabled = true;

        Host.Run(3);

        Assert.Equal(5, Fish.allFish.Count);
        // Every fish must carry the expected kind's clone name, so a single draw from another
        // profile fails the test.
        Assert.All(Fish.allFish, f => Assert.Equal($"Fish{kind}(Clone)", f.name));
    }

    [Fact]
    public void KindsAreDrawnByWeightAndAZeroWeightIsNeverDrawn()
    {
        Sea();
        // Narrowing spawnRate on profile 0 to 0.1 and running six seconds gives enough draws that
        // kind 0 (weight 1) and kind 2 (weight 3) must both appear, while kind 1 (weight 0) must
        // not.
        Spawner(Kinds(3), s => s.spawnerProfiles[0].spawnRate = new RangeFloat(0.1f, 0.1f), new[] { 1f, 0, 3f });

        Host.Run(6);

        // Distinct, sorted names make the check independent of spawn order and of how many fish
        // appeared.
        var kinds = Fish.allFish.Select(f => f.name).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { "Fish0(Clone)", "Fish2(Clone)" }, kinds);
    }

    [Fact]
    public void AFishSpawnsAtTheSpawnDistanceAndDepthFacingInWithItsSwarmBelowIt()
    {
        Sea();
        GameObject[] kind = Kinds(1, 3);
        // A fixed depth of -12 makes the first fish's y exact.
        kind[0].GetComponent<Fish>().profile.spawnDepth = new RangeFloat(-12, -12);
        Spawner(kind, s => s.spawnDistance = 70, new[] { 1f });

        // The swarm size counts the fish beside the first one.
        Assert.Equal(4, Fish.allFish.Count);
        Transform first = Fish.allFish[0].transform;
        // The first fish may appear on either side of x = 0; side is +1 or -1, and the expected
        // position and facing are mirrored by it.
        float side = Mathf.Sign(first.position.x);
        Assert.Equal(new Vector3(70 * side, -12, 0), first.position);
        // Facing in means forward.x is the opposite sign of the side, pointing back toward the
        // centre.
        Assert.Equal(-side, first.forward.x, 3);
        // Swarm radius 2 × 3 around a centre behind the first fish, its top at the profile's depth.
        Vector3 centre = new Vector3(76 * side, -18, 0);
        // The 6.001 bound allows for float rounding on the swarm radius of 6.
        Assert.All(Fish.allFish.Skip(1), f => Assert.InRange(Vector3.Distance(f.transform.position, centre), 0, 6.001f));
    }

    [Fact]
    public void SpawningStopsAtMaxFishCountAndFishBeyondTheDespawnDistancesGo()
    {
        Sea();
        // Caps the count at 3 and checks fish against the despawn distances every 0.5 seconds. The
        // first fish still exists after 16 seconds and is gone by 18, so a range check in that
        // window removes it.
        Spawner(Kinds(1), s =>
        {
            s.maxFishCount = 3;
            s.deSpawnDistances = new Vector3(90, 100, 100);
            s.rangeCheckInterval = 0.5f;
        }, new[] { 1f });

        Host.Run(5);
        Assert.Equal(3, Fish.allFish.Count);
        Fish first = Fish.allFish[0];

        Host.Run(11);
        // Unity overloads == for objects, so a destroyed fish compares equal to null.
        Assert.True(first != null);
        Host.Run(2);
        Assert.True(first == null);
    }
}
