// The start: the host's part of a game run. It builds in code the main scene's objects as the scene holds
// them, with the game's own components, steps about ten seconds of frames and prints the game's log and
// the audio events as they happen.
using System;
using Crest;
using UnityEngine;

static class Program
{
    static void Main()
    {
        new GameObject("Ocean").AddComponent<OceanRenderer>();

        GameObject ship = new GameObject("SS_Hope");
        Rigidbody shipBody = ship.AddComponent<Rigidbody>();
        shipBody.useGravity = false;
        shipBody.constraints = RigidbodyConstraints.FreezeAll;

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 5, -60);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraShake>();
        cam.AddComponent<FilterChanger>();

        new GameObject("AudioManager").AddComponent<AudioManager>();

        GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
        master.groupPoint = new GameObject("GroupPoint").transform;
        master.groupPoint.position = new Vector3(20, -10, 0);
        master.routes = new[] { JumpRoute("Route1", 1), JumpRoute("Route2", -1) };
        master.eventList = ScriptableObject.CreateInstance<EventList>();
        master.eventList.jumpStart = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        master.eventList.jumpEnd = ScriptableObject.CreateInstance<Valnolio.GameEvent>();

        GameObject spawnerObject = new GameObject("FishSpawner");
        spawnerObject.SetActive(false);
        FishSpawner spawner = spawnerObject.AddComponent<FishSpawner>();
        spawner.fishPrefabs = new[] { FishPrefab() };
        spawner.spawnerProfiles = new SpawnerProfile[3];
        for (int i = 0; i < spawner.spawnerProfiles.Length; i++)
        {
            SpawnerProfile profile = ScriptableObject.CreateInstance<SpawnerProfile>();
            profile.spawnRate = new RangeFloat(1f, 2f);
            profile.spawnWeights = new float[] { 100f };
            spawner.spawnerProfiles[i] = profile;
        }
        spawnerObject.SetActive(true);

        int heard = 0;
        for (int frame = 1; frame <= 600; frame++)
        {
            Host.Step(1f / 60f);
            if (frame % 120 == 0) Console.WriteLine($"[{Time.time:0.0} s] {Fish.allFish.Count} fish in the sea");
            for (; heard < Host.Sounds.Count; heard++)
            {
                var sound = Host.Sounds[heard];
                Console.WriteLine($"[audio] {sound.Action} {sound.Path} (volume {sound.Volume})");
            }
        }

        int moving = 0;
        foreach (Fish fish in Fish.allFish)
        {
            if (fish.GetComponent<Rigidbody>().velocity.magnitude > 0f) moving++;
        }
        Console.WriteLine($"After {Time.time:0.0} s: {Fish.allFish.Count} fish in the sea, {moving} of them swimming.");
    }

    // A jump route: four child points that the fish's jump bezier runs through.
    static Transform JumpRoute(string name, float side)
    {
        Transform route = new GameObject(name).transform;
        Vector3[] points = { new Vector3(side * 30, -5, 0), new Vector3(side * 20, 15, 0), new Vector3(side * 10, 15, 0), new Vector3(0, -5, 0) };
        for (int i = 0; i < points.Length; i++)
        {
            Transform point = new GameObject("Point" + i).transform;
            point.SetParent(route);
            point.position = points[i];
        }
        return route;
    }

    // The fish prefab, as an asset: Fish with its profile, droploot, Rigidbody, BoxCollider and a child
    // renderer with a body and an emission material.
    static GameObject FishPrefab()
    {
        GameObject fish = Host.MakePrefab("Fish");
        GameObject body = new GameObject("Body");
        body.transform.SetParent(fish.transform);
        body.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };

        Rigidbody rb = fish.AddComponent<Rigidbody>();
        rb.useGravity = false;
        fish.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        droploot loot = fish.AddComponent<droploot>();
        loot.fishSize = 1;
        loot.prefabs = new Rigidbody[0];
        FishProfile profile = ScriptableObject.CreateInstance<FishProfile>();
        profile.swarmSize = new RangeFloat(2f, 4f);
        fish.AddComponent<Fish>().profile = profile;
        return fish;
    }
}
