/*
 * Checks how the boss answers the lure's boss event for each pinger type, how an attacking boss
 * runs up, jumps and flies off, and how a boss switched on by itself picks a show route. It also
 * checks how hits break the boss's parts until it explodes. Controller builds an inactive boss
 * with a fixed top speed of 40, one show route and one attack route of four points each, and wires
 * the event to TriggerBossReaction through a listener. The destruction test builds its boss by
 * hand from three box sections and lists of stage objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 12: the boss's reaction to the lure, its run and free flight, and its destruction.
public class BossTests : GameTest
{
    // The boss controller with its inactive boss, a show route and an attack route, and a listener
    // that passes the lure's boss event on to it.
    static BossController Controller(int pinger, out Valnolio.GameEvent bossEvent)
    {
        Ocean();
        // pingerType picks the reaction in these tests: 1 only logs, 2 takes the show route, 3 the
        // attack route, and 4 logs that it is not implemented.
        Collector().pingerType = pinger;
        GameObject boss = Make("Boss", new Vector3(0, -50, 0), null, false);
        boss.AddComponent<Rigidbody>().useGravity = false;
        FishProfile profile = ScriptableObject.CreateInstance<FishProfile>();
        profile.maxSpeed = new RangeFloat(40, 40);
        boss.AddComponent<BossFish>().profile = profile;
        BossController controller = Make("BossController").AddComponent<BossController>();
        controller.boss = boss.GetComponent<BossFish>();
        controller.showRoutes = new[] { Route("Show", new Vector3(200, -5, 50), new Vector3(190, 30, 50), new Vector3(170, 30, 50), new Vector3(160, -5, 50)) };
        controller.attackRoutes = new[] { Route("Attack", new Vector3(40, -5, 0), new Vector3(30, 25, 0), new Vector3(-30, 25, 0), new Vector3(-40, -5, 0)) };
        bossEvent = ScriptableObject.CreateInstance<Valnolio.GameEvent>();
        Listen(bossEvent, controller.TriggerBossReaction);
        return controller;
    }

    /// <summary>
    /// Makes count stage objects named name0, name1 and so on; only the first starts active.
    /// </summary>
    static GameObject[] Stages(string name, int count) =>
        Enumerable.Range(0, count).Select(i => Make(name + i, default, null, i == 0)).ToArray();

    [Theory]
    [InlineData(1, null, "This is a boss fish sound.")]
    [InlineData(2, "Show", "Boss jumps far behind!")]
    [InlineData(3, "Attack", "The boss attacks!")]
    [InlineData(4, null, "lurelevel 4 not implemented for boss.")]
    public void TheBossReactsToTheLureByItsLevel(int pinger, string route, string line)
    {
        BossController controller = Controller(pinger, out Valnolio.GameEvent bossEvent);
        bossEvent.Invoke();

        // Each level writes its own log line, and the boss is switched on only for a show or
        // attack route.
        Assert.Contains(line, Log);
        BossFish boss = controller.boss;
        Assert.Equal(route != null, boss.gameObject.activeSelf);
        if (route == null) return;
        Transform points = GameObject.Find(route).transform;
        // The boss is placed 100 below the route's first point. Its run-up ends at that point and
        // its jump at the route's fourth point.
        Near(points.GetChild(0).position + Vector3.down * 100, boss.transform.position);
        Near(points.GetChild(3).position, boss.GetJumpBezier().endPoint);
        Near(points.GetChild(0).position, boss.GetRunUpBezier().endPoint);
    }

    [Fact]
    public void TheAttackingBossRunsUpJumpsAlongItsRouteAndFliesFreeOutOfRange()
    {
        BossFish boss = Controller(3, out Valnolio.GameEvent bossEvent).boss;
        bossEvent.Invoke();

        // Frames run for up to ten seconds, until the boss has jumped, keeping the highest point
        // reached. The attack route's heights are -5, 25, 25, -5; a cubic Bézier over them peaks
        // at t = 0.5, at (-5 + 3·25 + 3·25 - 5) / 8 = 17.5, inside the expected 17 to 18.
        float top = float.MinValue;
        for (int frame = 0; frame < 60 * 10 && !boss.jumped; frame++)
        {
            Host.Step();
            top = Mathf.Max(top, boss.transform.position.y);
        }
        Assert.True(boss.jumped);
        Assert.InRange(top, 17, 18);
        Near(new Vector3(-40, -5, 0), boss.transform.position, 1);

        // One second after landing near the route's end it has flown past x = -60 and below -5.
        // Thirty seconds later it is switched off.
        Host.Run(1);
        Assert.True(boss.transform.position.x < -60 && boss.transform.position.y < -5);
        Host.Run(30);
        Assert.False(boss.gameObject.activeSelf);
    }

    [Fact]
    public void ABossEnabledOnItsOwnTakesAShowRoute()
    {
        BossFish boss = Controller(1, out _).boss;
        // Activated without the controller, the boss logs so on its first frame and ends its jump
        // at the show route's fourth point, (160, -5, 50).
        boss.gameObject.SetActive(true);
        Host.Step();
        Assert.Contains("boss enabled without bosscontroller", Log);
        Near(new Vector3(160, -5, 50), boss.GetJumpBezier().endPoint);
    }

    [Fact]
    public void HitsBreakTheBossStageByStageAndWithAllSectionsDoneTheCaptainCheersAndItExplodes()
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
        Audio();
        CaptainDialog captain = Captain();
        GameObject boss = Make("Boss");
        boss.AddComponent<Rigidbody>().isKinematic = true;
        // The sections are the Body, Head and Tail colliders, in that order, each a child of the
        // boss.
        BoxCollider[] sections = new[] { "Body", "Head", "Tail" }.Select(n => Box(n, default, Vector3.one, boss.transform).GetComponent<BoxCollider>()).ToArray();
        droploot loot = boss.AddComponent<droploot>();
        loot.fishSize = 4;
        loot.explodeEffect = Host.MakePrefab("Boom");
        BossFishDestroy destroy = boss.AddComponent<BossFishDestroy>();
        destroy.bossHead = Stages("Head", 3);
        destroy.bossJaw = Stages("Jaw", 2);
        destroy.bossHeadMinDestroy = destroy.bossHeadMaxDestroy = 1;
        destroy.bossBody = Stages("Body", 2);
        destroy.bossPipes = Stages("Pipes", 2);
        destroy.bossRoller = Stages("Roller", 2);
        destroy.bossWheel = Stages("Wheel", 2);
        destroy.bossBodyMinDestroy = destroy.bossBodyMaxDestroy = 9;
        destroy.bossTail = Stages("Tail", 3);
        destroy.bossFinn = Stages("Finn", 2);
        destroy.bossTailMinDestroy = destroy.bossTailMaxDestroy = 9;
        Host.Step();

        // Three head hits leave the third head stage and the second jaw stage active, while the
        // head collider stays on.
        for (int i = 0; i < 3; i++) destroy.hitHead();
        Assert.Equal(new[] { false, false, true, false, true }, destroy.bossHead.Concat(destroy.bossJaw).Select(s => s.activeSelf));
        Assert.True(sections[1].enabled);
        // A fourth head hit and one body hit switch off the body and head colliders by the next
        // frame, still without a sound.
        destroy.hitHead();
        destroy.hitBody();
        Host.Step();
        Assert.False(sections[0].enabled || sections[1].enabled);
        Assert.Empty(Sounds("oneshot"));

        // The tail hit switches off the last collider. Within 0.1 s the captain's kill line plays
        // before the fish destroy sound, the captain's bubble cheers, the loot's HP is at or below
        // zero, and a Boom clone exists.
        destroy.hitTail();
        Assert.False(sections[2].enabled);
        Host.Run(0.1f);
        Assert.Equal(new[] { "event:/VOICE/Captain/Captain_KILLBOSS", "event:/SFX/Fishes/FishDestroy04" }, Sounds("oneshot"));
        Assert.Contains("We got the beast!", BubbleText(captain.gameObject));
        Assert.True(loot.HP <= 0);
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
    }
}
