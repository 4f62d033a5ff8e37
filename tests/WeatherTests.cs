/*
 * Exercises the storm, lightning, underwater switch and audio manager by building small scenes and
 * reading back what the scripts write. Checked values include wave weight on ShapeGerstnerBatched,
 * rain particle colour and emission, storm cloud position, VolumeCloudConfiguration fields,
 * recorded sounds and log lines. Storm wires a Weather component to a GamDataCollector whose
 * manSpawner holds a disabled Man_SpawnControl crew list. Kill adds a dead Crew child whose name
 * matches a crew entry, and the storm reacts as simulated time advances. Heard flattens recorded
 * sounds to action and path, so whole sequences, stops included, can be compared in order.
 */
using System.Linq;
using Crest;
using UnityEngine;
using Xunit;
using Yangrc.VolumeCloud;

// Jobs 19–21: the weather and the storm, the underwater camera and the audio manager.
public class WeatherTests : GameTest
{
    const string Env = "event:/SFX/Environment/";
    /// <summary>
    /// The current test's crew list, kept so Kill can parent dead sailors under it.
    /// </summary>
    Man_SpawnControl men;

    // The crew list that GamDataCollector hands on (it only holds data here: its Update doesn't run).
    Man_SpawnControl CrewList(int count)
    {
        men = Make("CrewSpawner").AddComponent<Man_SpawnControl>();
        men.enabled = false;
        for (int i = 0; i < count; i++) men.crewMember.Add(new CrewMember_variable { name = "Man" + i });
        return men;
    }

    // A sailor on board struck dead, as a jumping fish does it; Crew.Update marks the entry dead.
    void Kill(int i)
    {
        // The child's name must equal the entry's name, Man plus i, so that this is the entry
        // marked dead.
        Crew man = Make("Man" + i, default, men.transform).AddComponent<Crew>();
        man.name = "Man" + i;
        man.alive = false;
    }

    Weather Storm(int crew, Vector3 cloud, float strikeEvery = 999)
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
        Audio();
        GamDataCollector data = Collector();
        data.manSpawner = CrewList(crew).gameObject;
        data.ocean = Make("Waves");
        // The wave shape sits on a child of data.ocean, where Weight finds it through
        // GetComponentInChildren.
        Make("Shape", default, data.ocean.transform).AddComponent<ShapeGerstnerBatched>();
        // Kept inactive until every field is set, then activated at the end.
        GameObject go = Make("Weather", default, null, false);
        Weather w = go.AddComponent<Weather>();
        w.moon = Make("Moon");
        Make("Moon_Empthy", default, w.moon.transform);
        w.camRainPE = Rain("CamRain");
        w.triplanarGroundPE = Rain("GroundRain");
        w.triplanarWallPE = Rain("WallRain");
        w.stromCloud = Box("StormCloud", cloud, new Vector3(1000, 200, 0));
        w.stormCloudStartPos = cloud;
        // The route runs 1000 units along -x, so halfway from a start at x = 0 is near x = -500.
        w.stormCloudEndPos = cloud + new Vector3(-1000, 0, 0);
        w.cloudConfg = ScriptableObject.CreateInstance<VolumeCloudConfiguration>();
        w.cloudCoverageStart = 0.2f;
        w.cloudTypeStart = 0.4f;
        w.lightning = Host.MakePrefab("Bolt");
        // Equal bounds fix the strike interval; the default 999 keeps lightning out of tests that
        // don't look for it.
        w.minTimeBetween = w.maxTimeBetween = strikeEvery;
        go.SetActive(true);
        return w;
    }

    static GameObject Rain(string name)
    {
        GameObject rain = Make(name);
        Make("Drops", default, rain.transform).AddComponent<ParticleSystem>();
        return rain;
    }

    static string[] Heard => Host.Sounds.Select(s => s.Action + " " + s.Path).ToArray();
    static float Weight => GamDataCollector.instance.ocean.GetComponentInChildren<ShapeGerstnerBatched>()._weight;
    static ParticleSystem Drops(GameObject rain) => rain.GetComponentInChildren<ParticleSystem>();

    [Fact]
    public void StormGrowsAsTheCrewDies()
    {
        Weather w = Storm(2, new Vector3(0, 300, 3000));
        Host.Step();
        // With no deaths the weight stays at its start value of 0.2.
        Assert.Equal(0.2f, Weight, 3);

        Kill(0);
        Host.Run(55, 0.1f);

        // With one of two crew dead the storm settles here, and the cloud sits about halfway along
        // its 1000-unit route.
        Assert.Equal(0.6f, Weight, 2);
        Assert.Equal(0.5f, Drops(w.camRainPE).main.startColor.a, 2);
        Assert.InRange(Drops(w.triplanarGroundPE).emission.rateOverTime, 5040, 5060);
        Assert.InRange(w.stromCloud.transform.position.x, -502, -498);
        Assert.Equal(0.5f, w.cloudConfg.overallDensity, 2);
        Assert.Equal(0.7f, w.cloudConfg.cloudTypeModifier, 2);
        // Half the crew is dead: the storm ambience starts again.
        Assert.Equal(2, Sounds("start").Count(s => s == Env + "OceanStorm01"));
    }

    // The storm ramps 0.01 a second from one head-count above its target; a death during a ramp
    // waits until that ramp has ended.
    [Fact]
    public void StormRampsSlowlyAndTakesDeathsDuringARampAfterIt()
    {
        Storm(10, new Vector3(0, 300, 3000));
        Host.Step();
        Kill(0);
        Host.Run(5, 0.1f);
        Assert.InRange(Weight, 0.236f, 0.244f);

        // This death arrives during a ramp; the weight four seconds later still fits a single
        // 0.01-a-second ramp.
        Kill(1);
        Host.Run(4, 0.1f);
        Assert.InRange(Weight, 0.268f, 0.276f);
        Host.Run(16, 0.1f);
        // Both ramps have finished once the weight reaches 0.36.
        Assert.Equal(0.36f, Weight, 2);
    }

    [Theory]
    [InlineData(2100f, "ThunderClose01", 3f)]
    [InlineData(8000f, "ThunderDistant01", 2f)]
    public void LightningStrikesInTheStormCloudAndThundersLater(float z, string thunder, float delay)
    {
        Weather w = Storm(2, new Vector3(0, 300, z), 5);
        Host.Run(5.05f);
        // The logged distance equals the cloud's z.
        Assert.Contains("Distance:  " + z, Log);
        Assert.Equal(w.stromCloud.transform, GameObject.Find("Bolt(Clone)").transform.parent);

        // The window from delay − 0.2 to delay + 0.1 pins the thunder's timing.
        Host.Run(delay - 0.2f);
        Assert.DoesNotContain(Env + thunder, Sounds("start"));
        Host.Run(0.3f);
        Assert.Contains(Env + thunder, Sounds("start"));
        var flash = Host.Sounds.Where(s => s.Path.StartsWith(Env + "Lightning0")).ToList();
        if (z > 4000) Assert.Empty(flash);
        else Assert.Equal(0.43f, Assert.Single(flash).Volume, 3);
    }

    [Fact]
    public void StormCloudMovesAlongItsRouteByTheShareOfCrewLost()
    {
        CrewList(4);
        StormControl storm = Make("Storm").AddComponent<StormControl>();
        // Four crew and a 30-unit route: one death is a quarter lost, so the target is x = 7.5.
        // The cloud approaches it gradually, sitting between 4.5 and 5 after one second and at 7.5
        // after two.
        storm.route = Route("StormRoute", Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0), new Vector3(30, 0, 0));
        Host.Run(1);
        Assert.Equal(Vector3.zero, storm.transform.position);

        Kill(0);
        Host.Run(1);
        Assert.InRange(storm.transform.position.x, 4.5f, 5f);
        Host.Run(1);
        Assert.Equal(7.5f, storm.transform.position.x, 2);
    }

    [Fact]
    public void UnderwaterCameraSwitchesSkyRainLightAndAudio()
    {
        Ocean();
        Audio();
        Camera cam = MainCamera(new Vector3(0, 5, -60));
        VolumeCloudRenderer clouds = cam.gameObject.AddComponent<VolumeCloudRenderer>();
        CameraUnderAction under = cam.gameObject.AddComponent<CameraUnderAction>();
        under.moon = Make("Moon");
        under.rain = Make("Rain");
        under.indirectLight = Make("UnderwaterLight");
        Host.Step();
        // Sounds from the first surface frame are cleared so that only the switch is compared.
        Host.Sounds.Clear();

        // Dropping from y 5 to y -5 turns off clouds, moon and rain and turns on the underwater
        // light. It also swaps the Surface snapshot for the Underwater one and starts the
        // underwater ambience and radar ping, in that order; rising reverses each step.
        cam.transform.position = new Vector3(0, -5, -60);
        Host.Step();
        Assert.False(clouds.enabled || under.moon.activeSelf || under.rain.activeSelf);
        Assert.True(under.indirectLight.activeSelf && FilterChanger.MainCamUnderWater());
        Assert.Equal(new[] { "stop snapshot:/Surface", "start snapshot:/Underwater", "start " + Env + "Underwater01", "start event:/SFX/Ship/PingRadar01" }, Heard);

        Host.Sounds.Clear();
        cam.transform.position = new Vector3(0, 5, -60);
        Host.Step();
        Assert.True(clouds.enabled && under.moon.activeSelf && under.rain.activeSelf);
        Assert.False(under.indirectLight.activeSelf || FilterChanger.MainCamUnderWater());
        Assert.Equal(new[] { "stop snapshot:/Underwater", "stop " + Env + "Underwater01", "start snapshot:/Surface", "stop event:/SFX/Ship/PingRadar01" }, Heard);
    }

    [Fact]
    public void AudioManagerIsOneAndPlaysMenuAmbienceWindAndOneShots()
    {
        AudioManager audio = Audio();
        GameObject second = Make("AudioManager");
        second.AddComponent<AudioManager>();
        // After one step the second AudioManager is destroyed and the first remains the instance;
        // its start-up still produced exactly four starts.
        Host.Step();
        Assert.Same(audio, AudioManager.instance);
        Assert.False(second);
        Assert.Equal(4, Sounds("start").Count);

        Host.Sounds.Clear();
        audio.PlayMainMenuAmbient();
        audio.PlayWind();
        audio.PlayOneShot(GameObject.Find("SS_Hope"), "event:/SFX/Ship/HitMetal01");
        // A null object is accepted and the one-shot is still recorded.
        audio.PlayOneShot(null, "event:/UI/UIClick01");
        // The menu ambience stops the storm ambience before starting the calm ambience and the
        // music.
        Assert.Equal(new[] { "stop " + Env + "OceanStorm01", "start " + Env + "OceanCalm01", "start event:/MUSIC/Strings",
            "start " + Env + "WindHeavy01", "oneshot event:/SFX/Ship/HitMetal01", "oneshot event:/UI/UIClick01" }, Heard);
    }
}
