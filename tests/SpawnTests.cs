using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 and 2: the game start and fish spawning.
public class SpawnTests : GameTest
{
    FishSpawner Spawner(GameObject prefab, params float[] weights)
    {
        GameObject go = Make("FishSpawner", default, null, false);
        FishSpawner spawner = go.AddComponent<FishSpawner>();
        spawner.fishPrefabs = new[] { prefab, prefab, prefab };
        spawner.spawnerProfiles = new SpawnerProfile[3];
        for (int i = 0; i < 3; i++)
        {
            spawner.spawnerProfiles[i] = ScriptableObject.CreateInstance<SpawnerProfile>();
            spawner.spawnerProfiles[i].spawnRate = new RangeFloat(1f, 1f);
            spawner.spawnerProfiles[i].spawnWeights = weights;
        }
        go.SetActive(true);
        return spawner;
    }

    [Fact]
    public void GameStartPlaysTheAmbienceAndSpawnsSwimmingFish()
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
        Audio();
        Master();
        Spawner(FishPrefab(), 1, 0, 0);

        Host.Run(3);

        Assert.Equal(new[] { "event:/SFX/Environment/OceanStorm01", "event:/SFX/Ship/CreakShip", "event:/MUSIC/Strings", "snapshot:/Surface" }, Sounds("start"));
        Assert.NotEmpty(Fish.allFish);
        Fish fish = Fish.allFish[0];
        Vector3 before = fish.transform.position;
        Host.Run(1);
        Assert.True(Vector3.Distance(before, fish.transform.position) > 1f);
    }
}
