/*
 * Builds the ship scene from plain objects, drives it with the host's frames, mouse and keys, and
 * checks what the game's components did: which children are active, blueprint counts and colours,
 * the sounds recorded and the log. ShipScene assembles the full scene and ends with one frame, so
 * every Start has run before a test acts. Manned builds a smaller scene around one crewed gun.
 * Fire, Click and OpenCrafting feed input through the host. A test that reads shared state relies
 * on GameTest's constructor having reset it.
 */
using System.Linq;
using Crest;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 4, 7, 9, 10, 11, 30 and 33: the lure dropper, shooting, loot and blueprints, upgrades and
// repairs, crafting and dragging, the cursor and debug spawns, save and load.
public class ShipTests : GameTest
{
    const string Shot = "event:/SFX/Weapons/ShotTurret01";
    /// <summary>
    /// The neutral mouse point, used for right clicks; the cursor test expects nothing clickable
    /// under it.
    /// </summary>
    static readonly Vector3 Centre = new Vector3(960, 540);
    /// <summary>
    /// Filled by ShipScene only; tests that build their own scene leave these null.
    /// </summary>
    GameObject ship, lamp, pinger;
    Transform canvas;
    GamDataCollector data;
    cannon turret, big;
    LureDropper lure;
    Blueprint bp;

    /// <summary>
    /// Counts every turret shot recorded since the test began, so tests that fire more than once
    /// compare before and after values.
    /// </summary>
    static int Shots => Sounds("oneshot").Count(s => s == Shot);

    // The main ship scene as GamDataCollector.Start finds it: the lure (with its Bait), the "light", the
    // turret and the cannon, the pinger's three levels and the upgrade canvas with the turret blueprint.
    void ShipScene()
    {
        Ocean();
        ship = Ship();
        // Passing the ship adds the follow and Camera_scroll components that the lure test reads
        // from Camera.main.
        MainCamera(new Vector3(0, 5, -60), ship);
        // Audio finds the ship made above by its name, so no second ship is created.
        Audio();
        Captain();
        Master();
        lamp = Make("Lamp");
        // Found by its tag; the upgrade test expects the game to have hidden it before LightRepair
        // and to show it again after.
        lamp.tag = "light";
        turret = Gun("turret", new Vector3(-10, 3, 0), ship);
        // Both guns sit at x = -10 and differ only in height, so the turret test can aim at the
        // cannon at (-10, 12, 0).
        big = Gun("cannon", new Vector3(-10, 12, 0), ship);
        pinger = Make("Pinger");
        pinger.AddComponent<Pinger>();
        // Only Level0 starts active; each PingerUpgrade moves the active level up until Level2
        // alone is shown.
        for (int i = 0; i < 3; i++) Make("Level" + i, default, pinger.transform, i == 0);

        Transform rig = Make("LureRig", new Vector3(2, 3, 0), ship.transform).transform;
        Make("Turn", new Vector3(2, 6, 0), rig);
        Box("DropPoint", new Vector3(2, 3, 0), Vector3.one, rig).tag = "lootCarry";
        // Child 1 is the DropPoint box, made a trigger; the lure starts at y 8 and is expected to
        // settle between y 3.5 and 4.01, above this box.
        rig.GetChild(1).GetComponent<BoxCollider>().isTrigger = true;
        GameObject l = Box("Lure", new Vector3(2, 8, 0), Vector3.one);
        l.AddComponent<Rigidbody>();
        l.AddComponent<Light>().enabled = false;
        l.AddComponent<BoatProbes>().enabled = false;
        l.AddComponent<Animator>();
        // Bait, Light and BoatProbes start off; a drop is expected to turn Bait and Light on once
        // spawnTime has passed.
        l.AddComponent<Bait>().enabled = false;
        lure = l.AddComponent<LureDropper>();
        lure.spawnPoint = Make("LureSpawn", new Vector3(3, 3, 0), rig);
        lure.spawnTime = 0.5f;
        lure.testRotate = new GameObject[2];
        // The drop test looks for this prefab's clone by the name "LureBomb(Clone)".
        lure.lurePrefab = Host.MakePrefab("LureBomb");

        canvas = Make("Upgrades").transform;
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        canvas.gameObject.AddComponent<EventSystem>();
        canvas.gameObject.AddComponent<CanvasRaycas>();
        // Needs {2, 1, 0}: the third slot needs nothing, so its icon and highlight stay
        // transparent and its count text stays empty.
        bp = Print("TurretUpgrade", new Vector3(300, 900), 2, 1, 0);

        // Left enabled and built last, after every object its Start looks up, unlike the disabled
        // holder from Collector.
        data = Make("GameData").AddComponent<GamDataCollector>();
        data.mainMenu = Make("MainMenu", default, null, false);
        data.bigBOAT = ship;
        Host.SetMousePosition(Centre);
        // One frame with the mouse at Centre runs every Start.
        Host.Step();
    }

    // A gun turned to fire along +x: gun levels as children 0–2, the muzzle as child 3, a trigger for its crew.
    static cannon Gun(string type, Vector3 at, GameObject parent)
    {
        GameObject go = Box(type, at, Vector3.one, parent.transform);
        go.GetComponent<BoxCollider>().isTrigger = true;
        // Only Gun0 starts active; upgrades swap which child is shown.
        for (int i = 0; i < 3; i++) Make("Gun" + i, at, go.transform, i == 0);
        cannon gun = go.AddComponent<cannon>();
        gun.gunTypeName = type;
        gun.guns = new GameObject[3];
        // Placed 1.5 units on -x of the gun, before the rotation below.
        gun.spawnPoint = Make("Muzzle", at - Vector3.right * 1.5f, go.transform);
        // Turning the parent after its children are placed swings them around it: for a gun at
        // (-10, 3, 0) the muzzle moves from (-11.5, 3, 0) to (-8.5, 3, 0), in front along +x.
        go.transform.rotation = Quaternion.Euler(0, 0, 180);
        gun.animGuns = go.AddComponent<Animator>();
        // Each bullet carries a pew component, which is how tests count live bullets with
        // FindObjectsOfType.
        gun.pew = Host.MakePrefab("Pew").AddComponent<Rigidbody>();
        gun.pew.gameObject.AddComponent<pew>().particle = Host.MakePrefab("Spark");
        return gun;
    }

    /// <summary>
    /// The sailor's box overlaps the gun's trigger collider at the same position.
    /// </summary>
    static Crew Man(cannon gun) => Box("Sailor", gun.transform.position, Vector3.one).AddComponent<Crew>();

    // A gun manned by a sailor, with just the data holder around it.
    static cannon Manned(string type)
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -60));
        Audio();
        // Collector's data holder is disabled, so its own Start and Update never run here.
        Collector();
        cannon gun = Gun(type, new Vector3(-10, 3, 0), Ship());
        Man(gun);
        // One frame so Start runs and the crew overlap is in place before any firing.
        Host.Step();
        return gun;
    }

    // Aims at a world point, then holds Fire1 (left ctrl) for a few frames.
    static void Fire(Vector3 at)
    {
        Host.SetMousePosition(ScreenOf(at));
        // The quarter second lets the gun turn toward the mouse before the key goes down.
        Host.Run(0.25f);
        Host.SetKey(KeyCode.LeftControl, true);
        Host.Run(0.05f);
        Host.SetKey(KeyCode.LeftControl, false);
    }

    // A blueprint on the canvas: "CanvasUnselected" over it, the "UpgradeRepair" hammer below, a slot per need.
    Blueprint Print(string name, Vector3 at, params float[] needs)
    {
        // The name becomes the blueprint name that UpgradeWeapon branches on, so
        // Print("PingerUpgrade", ...) takes the pinger branch.
        GameObject go = Ui(name, at, canvas).gameObject;
        go.AddComponent<Animator>();
        Ui("CanvasUnselected", at, go.transform);
        Blueprint b = go.AddComponent<Blueprint>();
        b.repairButton = Ui("UpgradeRepair", at + new Vector3(0, -100), go.transform);
        // Upgrade and repair share one button object, the hammer, whose colour tests read.
        b.upgradeButton = b.repairButton.gameObject;
        b.upgradeAmount = 3;
        // Every per-slot array has length n, so index i lines up across needs, counts, icons,
        // highlights and texts.
        int n = needs.Length;
        b.maxLoots = needs;
        b.loots = new float[n];
        b.onTheWay = new float[n];
        b.child = new Image[n];
        b.highlight = new Image[n];
        b.lootAmount = new TextMeshProUGUI[n];
        b.ogColor = Enumerable.Repeat(Color.blue, n).ToArray();
        for (int i = 0; i < n; i++)
        {
            // Icons and highlights take no raycasts, so clicks over them reach the blueprint.
            b.child[i] = Ui("Icon", at, go.transform, false);
            b.highlight[i] = Ui("Highlight", at, go.transform, false);
            b.lootAmount[i] = Make("Count", at, go.transform).AddComponent<TextMeshProUGUI>();
            b.lootAmount[i].raycastTarget = false;
        }
        return b;
    }

    static Image Ui(string name, Vector3 at, Transform parent, bool target = true)
    {
        Image image = Make(name, at, parent).AddComponent<Image>();
        image.raycastTarget = target;
        return image;
    }

    // A right click: crafting on, with the upgrade canvas shown.
    static void OpenCrafting() => Click(Centre, 1);

    static void Fill(Blueprint b)
    {
        // Slot i is fed by the name "loot" + (i + 1), one fresh part per call; {2, 1, 0} takes two
        // loot1 parts and one loot2 part. The loop ends only because each counted part raises
        // loots[i].
        for (int i = 0; i < b.loots.Length; i++)
            while (b.loots[i] < b.maxLoots[i]) b.addLoot("loot" + (i + 1), Make("Part"));
    }

    // Fills the blueprint and upgrades it as CanvasRaycas does; true when the blueprint was reset.
    bool Upgrade(Blueprint b)
    {
        Fill(b);
        // A frame passes before canUpgrade is read; the blueprint updates that flag during frames.
        Host.Step();
        Assert.True(b.canUpgrade);
        data.UpgradeWeapon(b.name, b.gameObject);
        // True only when the blueprint looks reset: nothing counted, not upgradable, hammer white.
        return !b.canUpgrade && b.loots.All(n => n == 0) && b.repairButton.color == Color.white;
    }

    [Fact]
    public void LureComesToTheDropPointAndDropsOnClick()
    {
        ShipScene();
        // After 0.4 s the lure has not moved from its start at (2, 8, 0).
        Host.Run(0.4f);
        Assert.Equal(new Vector3(2, 8, 0), lure.transform.position);
        Host.Run(4);
        // By 4 s it has settled: it is unchanged a second later.
        Vector3 arrived = lure.transform.position;
        Host.Run(1);
        Assert.Equal(arrived, lure.transform.position);
        Assert.InRange(arrived.y, 3.5f, 4.01f);

        OpenCrafting();
        // The click lands on the settled lure while crafting is open; the toggle test shows that
        // the same click also closes the canvas.
        Click(ScreenOf(arrived));
        Camera_scroll scroll = Camera.main.GetComponent<Camera_scroll>();
        Assert.NotNull(GameObject.Find("LureBomb(Clone)"));
        Assert.Null(lure.transform.parent);
        Assert.False(lure.GetComponent<Rigidbody>().isKinematic);
        Assert.True(scroll.followBait);
        Assert.Same(lure.gameObject, scroll.followTarget);
        Assert.Contains("event:/SFX/Weapons/LureBombDrop01", Sounds("oneshot"));
        Assert.Contains("event:/VOICE/Captain/Captain_LUREDROP", Sounds("oneshot"));
        // Right after the drop Bait and Light are still off, and 0.7 s later, past the 0.5 s
        // spawnTime, both are on.
        Assert.False(lure.GetComponent<Bait>().enabled || lure.GetComponent<Light>().enabled);
        Host.Run(0.7f);
        Assert.True(lure.GetComponent<Bait>().enabled && lure.GetComponent<Light>().enabled);
    }

    [Fact]
    public void MannedTurretTurnsToTheMouseAndFiresABurstByItsGun()
    {
        cannon gun = Manned("turret");
        // Shots per burst for gun levels 0, 1 and 2.
        int[] bursts = { 3, 5, 8 };
        for (int level = 0; level < 3; level++)
        {
            if (level > 0)
            {
                // as TurretUpgrade swaps the gun levels
                gun.transform.GetChild(level - 1).gameObject.SetActive(false);
                gun.transform.GetChild(level).gameObject.SetActive(true);
            }
            // Shots keeps counting across levels, so each burst is measured as a difference.
            int before = Shots;
            Fire(new Vector3(0, 13, 0));
            // 0.6 s lets a burst finish before counting.
            Host.Run(0.6f);
            Assert.Equal(bursts[level], Shots - before);
        }
        // From (-10, 3, 0) the aim at (0, 13, 0) points along (10, 10), 45 degrees; the gun model
        // faces +x at 180, so z ends near 225.
        Assert.InRange(gun.transform.rotation.eulerAngles.z, 224, 226);
    }

    [Fact]
    public void TurretShootsBlanksAtTheLureDropperOrACannonAndNothingOutsideItsRange()
    {
        ShipScene();
        Man(turret);
        // Four seconds let the lure settle before it is aimed at.
        Host.Run(4);
        foreach (Vector3 at in new[] { big.transform.position, lure.transform.position, new Vector3(-20, 1, 0) })
        {
            Fire(at);
            Host.Run(0.6f);
        }
        // Aiming at the cannon, the lure or (-20, 1, 0) records no shot sound, while a plain point
        // in front gives a full level-0 burst of 3.
        Assert.Equal(0, Shots);
        Fire(new Vector3(0, 3, 0));
        Host.Run(0.6f);
        Assert.Equal(3, Shots);
    }

    [Fact]
    public void TurretBulletsHittingAFishDamageIt()
    {
        cannon gun = Manned("turret");
        GameObject fish = Make("Fish", new Vector3(10, 3, 0));
        fish.AddComponent<Rigidbody>().isKinematic = true;
        droploot loot = fish.AddComponent<droploot>();
        // The tall hit box sits across the firing line at y 3; HP is expected to start at 100 and
        // lose DMG for each of the three bullets.
        Box("HitBox", fish.transform.position, new Vector3(4, 8, 4), fish.transform).tag = "fish";

        Fire(fish.transform.position);
        Host.Run(1);

        Assert.Equal(100 - 3 * gun.DMG, loot.HP);
        Assert.Equal(3, Sounds("oneshot").Count(s => s == "event:/SFX/Weapons/Ricochet02"));
        // Every bullet that hit is gone, each with one ricochet sound.
        Assert.Empty(Object.FindObjectsOfType<pew>());
    }

    [Fact]
    public void BulletsAreGoneBelowTheWaterOrAfterTwoSeconds()
    {
        Manned("turret");
        Fire(new Vector3(0, 13, 0));
        Host.Run(1.5f);
        // At 1.5 s all three upward bullets still exist and by 2.2 s none do, which bounds their
        // life near two seconds.
        Assert.Equal(3, Object.FindObjectsOfType<pew>().Length);
        Host.Run(0.7f);
        Assert.Empty(Object.FindObjectsOfType<pew>());

        Fire(new Vector3(0, -3, 0));
        Host.Run(0.3f);
        // The aim below the water still fires: 3 + 3 shots since the test began, yet none of the
        // new bullets is left after 0.3 s.
        Assert.Equal(6, Shots);
        Assert.Empty(Object.FindObjectsOfType<pew>());
    }

    [Fact]
    public void CannonFiresOneShakingShellThatBreaksTheBossPartItHits()
    {
        cannon gun = Manned("cannon");
        GameObject boss = Make("Boss", new Vector3(14, 3, 0));
        Box("Body", new Vector3(18, 3, 0), Vector3.one * 3, boss.transform).tag = "bossBody";
        GameObject head = Box("Head", new Vector3(10, 3, 0), Vector3.one * 3, boss.transform);
        head.tag = "bossHead";
        BossFishDestroy parts = boss.AddComponent<BossFishDestroy>();
        // Each call makes a fresh pair under the head: Whole shown, Broken hidden.
        GameObject[] Stages() => new[] { Make("Whole", default, head.transform), Make("Broken", default, head.transform, false) };
        parts.bossHead = Stages();
        parts.bossJaw = Stages();
        // Min and max both 1, so exactly one of the four stages is expected to show Broken.
        parts.bossHeadMinDestroy = parts.bossHeadMaxDestroy = 1;

        Fire(head.transform.position);
        Host.Run(1);

        Assert.Equal(1, Sounds("oneshot").Count(s => s == "event:/SFX/Weapons/ShotCannon01"));
        Assert.Equal(50f, Camera.main.GetComponent<CameraShake>().frequency);
        Assert.True(gun.animGuns.GetBool("Shoot"));
        Assert.Contains("Hit boss head", Log);
        Assert.Single(parts.bossHead.Concat(parts.bossJaw), p => p.name == "Broken" && p.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<pew>());
    }

    [Fact]
    public void LootFliesToTheSelectedBlueprintOrFallsAndSinksWhenItsSlotIsFull()
    {
        ShipScene();
        OpenCrafting();
        // A trigger tagged "water" spanning y -100 to 0, so anything below y 0 is in it.
        GameObject sea = Box("Sea", new Vector3(0, -50, 0), new Vector3(400, 100, 400));
        sea.tag = "water";
        sea.GetComponent<BoxCollider>().isTrigger = true;
        GameObject prefab = Host.MakePrefab("loot2");
        prefab.tag = "loot";
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<Rigidbody>().isKinematic = true;
        prefab.AddComponent<lootScript>().sinkTime = 0.5f;
        GameObject first = Object.Instantiate(prefab, new Vector3(0, 5, 0), Quaternion.identity);
        // Both clones are loot2, which feeds slot 1 with a need of 1: the first fills it and is
        // destroyed, the second finds the slot full, falls and sinks with drag 10.
        GameObject second = Object.Instantiate(prefab, new Vector3(4, 5, 0), Quaternion.identity);

        Host.Run(2.5f);

        Assert.True(first == null);
        Assert.Equal(new float[] { 0, 1, 0 }, bp.loots);
        Assert.Equal(new[] { "0 / 2", "1 / 1", "" }, bp.lootAmount.Select(t => t.text ?? ""));
        Assert.Equal(0f, bp.child[2].color.a);
        Assert.Equal(0f, bp.highlight[2].color.a);
        Assert.Contains("event:/UI/UIPart02", Sounds("oneshot"));
        Rigidbody sinking = second.GetComponent<Rigidbody>();
        Assert.False(sinking.isKinematic);
        Assert.True(second.transform.position.y < 0);
        Assert.Equal(10f, sinking.drag);
    }

    [Fact]
    public void BlueprintCountsPartsUpToEachNeedAndEachResetRaisesTheNeeds()
    {
        ShipScene();
        OpenCrafting();
        GameObject extra = Make("Part");
        bp.addLoot("loot1", Make("Part"));
        bp.addLoot("loot2", Make("Part"));
        // Four addLoot calls: the third finds loot2 full, so extra is kept and not counted, and
        // three UI sounds are recorded in the order checked below.
        bp.addLoot("loot2", extra);
        Host.Step();
        Assert.Equal(new float[] { 1, 1, 0 }, bp.loots);
        Assert.True(extra != null);
        Assert.Equal(Color.blue, bp.child[1].color);
        Assert.False(bp.canUpgrade);
        bp.addLoot("loot1", Make("Part"));
        Host.Step();
        Assert.True(bp.canUpgrade);
        Assert.Equal(Color.green, bp.repairButton.color);
        Assert.Equal(new[] { "event:/UI/UIPart01", "event:/UI/UIPart02", "event:/UI/UIPart01" }, Sounds("oneshot").Where(s => s.StartsWith("event:/UI")));

        Blueprint four = Print("Four", new Vector3(600, 900), 1, 0, 0, 1);
        // Needs after each reset: {2, 1, 0} goes to {12, 11, 0}, then {22, 21, 10}, and a third
        // reset leaves them there.
        float[][] needs = { new float[] { 12, 11, 0 }, new float[] { 22, 21, 10 }, new float[] { 22, 21, 10 } };
        for (int i = 0; i < 3; i++)
        {
            Fill(bp);
            Fill(four);
            Host.Step();
            Assert.True(four.canUpgrade);
            bp.resetLoot();
            four.resetLoot();
            Assert.Equal(needs[i], bp.maxLoots);
            Assert.Equal(new float[] { 0, 0, 0 }, bp.loots);
            // Slot 3 of four starts at 1 and reads 3, 5 and 7 after the three resets.
            Assert.Equal((float)(3 + 2 * i), four.maxLoots[3]);
        }
        Host.Step();
        // After three resets and a frame both blueprints are hidden.
        Assert.False(bp.gameObject.activeSelf || four.gameObject.activeSelf);
    }

    [Fact]
    public void ReleasingTheHammerOfAFullSelectedBlueprintUpgradesTheTurret()
    {
        ShipScene();
        OpenCrafting();
        // A click on the blueprint selects it: its CanvasUnselected child becomes the selection
        // and is hidden.
        Click(bp.transform.position);
        GameObject unselected = bp.transform.Find("CanvasUnselected").gameObject;
        Assert.Same(unselected, CanvasRaycas.instance.selected);
        Assert.False(unselected.activeSelf);
        Fill(bp);
        Host.Step();
        Assert.Equal(Color.green, bp.repairButton.color);

        // Clicking the green hammer upgrades the turret: Gun0 hides, Gun1 shows, the captain's
        // GUNLV2 line plays and the needs rise.
        Click(bp.repairButton.transform.position);

        Assert.False(turret.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(turret.transform.GetChild(1).gameObject.activeSelf);
        Assert.Contains("event:/VOICE/Captain/Captain_GUNLV2", Sounds("oneshot"));
        Assert.Equal(new float[] { 12, 11, 0 }, bp.maxLoots);
        Assert.Equal(Color.white, bp.repairButton.color);
        Assert.False(bp.canUpgrade);
    }

    [Fact]
    public void UpgradeWeaponRunsEachBranchForAFullBlueprintWithinItsLevels()
    {
        ShipScene();
        OpenCrafting();
        // On an empty blueprint the call changes nothing: Gun0 stays shown.
        data.UpgradeWeapon("TurretUpgrade", bp.gameObject);
        Assert.True(turret.transform.GetChild(0).gameObject.activeSelf);

        Assert.True(Upgrade(bp));
        Assert.True(Upgrade(bp));
        // Two upgrades succeed; the third, past the last level, leaves the blueprint unreset.
        Assert.False(Upgrade(bp));
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => turret.transform.GetChild(i).gameObject.activeSelf));

        // Built after CanvasRaycas.Start, which hides the repair blueprints (nothing in src/ shows them again).
        Blueprint pingerPrint = Print("PingerUpgrade", default, 1, 0, 0);
        Assert.True(Upgrade(pingerPrint));
        Assert.True(Upgrade(pingerPrint));
        Assert.False(Upgrade(pingerPrint));
        // Two pinger upgrades from level 1 reach pingerType 3 with Level2 alone shown.
        Assert.Equal(3, data.pingerType);
        Assert.True(pinger.transform.GetChild(2).gameObject.activeSelf);
        Assert.False(pinger.transform.GetChild(0).gameObject.activeSelf || pinger.transform.GetChild(1).gameObject.activeSelf);

        Assert.False(big.enabled || lamp.activeSelf);
        Assert.True(Upgrade(Print("CannonRepair", default, 1, 0, 0)));
        Assert.True(Upgrade(Print("LightRepair", default, 1, 0, 0)));
        Assert.True(Upgrade(Print("EngineRepair", default, 1, 0, 0)));
        Assert.True(big.enabled && data.cannonRepair && lamp.activeSelf);
        Host.Step();
        // A frame after EngineRepair the ship has moved to positive x.
        Assert.True(ship.transform.position.x > 0);

        string[] captain = { "GUNLV2", "GUNLV3", "FADLV2", "FADLV3", "CANNONFIX" };
        // Exactly these captain lines, in this order, across all seven successful upgrades.
        Assert.Equal(captain.Select(c => "event:/VOICE/Captain/Captain_" + c), Sounds("oneshot").Where(s => s.Contains("Captain")));
    }

    [Fact]
    public void RightClickTogglesCraftingAndLootIsDraggedOnTheCanvasPlane()
    {
        ShipScene();
        Click(Centre, 1);
        // One right click shows the canvas and sets dragItem on both guns; a second clears all
        // three.
        Assert.True(canvas.gameObject.activeSelf && turret.dragItem && big.dragItem);
        Click(Centre, 1);
        Assert.False(canvas.gameObject.activeSelf || turret.dragItem || big.dragItem);
        OpenCrafting();

        GameObject part = Box("loot1", new Vector3(-20, 0, 0), Vector3.one);
        part.tag = "loot";
        Host.SetMousePosition(ScreenOf(part.transform.position));
        Host.SetMouseButton(0, true);
        // Holding the button on a loot1 part lights slot 0's highlight green.
        Host.Run(0.05f);
        Assert.Equal(Color.green, bp.highlight[0].color);
        Vector3 to = new Vector3(-15, 6, 0);
        Host.SetMousePosition(ScreenOf(to));
        Host.Step();
        // The part follows the mouse on the z = 0 plane to (-15, 6, 0).
        Near(to, part.transform.position);
        Host.SetMouseButton(0, false);
        Host.Run(0.05f);
        Assert.Null(data.drag);
        // Releasing clears the drag and turns the highlight grey.
        Assert.Equal(Color.grey, bp.highlight[0].color);

        Click(ScreenOf(lure.transform.position));
        Assert.False(canvas.gameObject.activeSelf);
        Host.Run(1);
        lure.GetComponent<Bait>().destroyBait();
        Host.Step();
        // The lure click closes crafting, and it stays closed after the bait is destroyed.
        Assert.False(canvas.gameObject.activeSelf || turret.dragItem || big.dragItem);
    }

    [Fact]
    public void CursorTurnsToInteractionOverClickablesAndUi()
    {
        ShipScene();
        GameController controller = Make("GameController").AddComponent<GameController>();
        Texture2D plain = controller.cursorTexture = new Texture2D(32, 32);
        Texture2D hand = controller.cursorTexture_Interaction = new Texture2D(32, 32);
        void Hover(Vector3 screen, Texture2D expected)
        {
            Host.SetMousePosition(screen);
            Host.Run(0.2f);
            Assert.Same(expected, Cursor.texture);
        }

        // The unsettled lure shows the plain cursor with hotspot (16, 16), while the manned guns
        // show the hand.
        Hover(ScreenOf(lure.transform.position), plain);
        Assert.Equal(new Vector2(16, 16), Cursor.hotspot);
        Hover(ScreenOf(turret.transform.position), hand);
        Assert.Equal(controller.interactionHotSpot, Cursor.hotspot);
        Hover(Centre, plain);
        Host.Run(4);
        // After four seconds the settled lure shows the hand.
        Hover(ScreenOf(lure.transform.position), hand);
        Hover(Centre, plain);
        OpenCrafting();
        // With crafting open, the blueprint's UI also shows the hand.
        Hover(bp.transform.position, hand);
    }

    [Fact]
    public void SpawnLootAndSpawnFishPlaceTheirPrefabs()
    {
        GameController controller = Make("GameController").AddComponent<GameController>();
        controller.loot = Enumerable.Range(1, 4).Select(i => Host.MakePrefab("loot" + i).AddComponent<Rigidbody>()).ToArray();
        controller.fisu = FishPrefab();

        controller.SpawnLoot();
        controller.SpawnFish();

        Vector3[] at = { new Vector3(5, 5, 0), new Vector3(10, 5, 0), new Vector3(0, 5, 0), new Vector3(5, 30, 0) };
        // SpawnLoot puts loot1 to loot4 at these four fixed points.
        for (int i = 0; i < 4; i++) Assert.Equal(at[i], GameObject.Find("loot" + (i + 1) + "(Clone)").transform.position);
        // SpawnFish adds one fish, registered in Fish.allFish, at (100, 100, 100).
        Assert.Equal(new Vector3(100, 100, 100), Assert.Single(Fish.allFish).transform.position);
    }

    [Fact]
    public void CheatF5SavesAndF6LoadsTheGameData()
    {
        GamDataCollector saved = Collector();
        Camera cam = MainCamera(new Vector3(0, 1, -30), Ship());
        Host.SetMousePosition(Centre);
        Man_SpawnControl men = Make("CrewSpawner").AddComponent<Man_SpawnControl>();
        // Disabled, so the crew list holds only the member added here.
        men.enabled = false;
        men.crewMember.Add(new CrewMember_variable { name = "Ahab", alive = false, isQuestioned = true });
        saved.currentAct = 3;
        saved.pingerType = 2;
        saved.cannonRepair = true;
        Make("DebugBinds").AddComponent<DebugBinds>();
        Host.Step();
        KeyCode[] cheat = { KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.LeftShift };
        foreach (KeyCode key in cheat) Host.SetKey(key, true);
        // C is pressed while LeftControl, LeftAlt and LeftShift are held; F5 and F6 follow.
        Press(KeyCode.C);
        foreach (KeyCode key in cheat) Host.SetKey(key, false);
        Press(KeyCode.F5);

        // Every saved value is changed, the crew list emptied and the camera offset altered before
        // F6 loads.
        saved.currentAct = 1;
        saved.pingerType = 1;
        saved.cannonRepair = false;
        men.crewMember.Clear();
        cam.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = -5;
        Press(KeyCode.F6);

        // Loading brings back act 3, pinger 2, the cannon repair, the camera position and the
        // single crew member with its flags.
        Assert.Equal((3, 2, true), (saved.currentAct, saved.pingerType, saved.cannonRepair));
        Assert.Equal(new Vector3(0, 1, -30), cam.transform.position);
        CrewMember_variable member = Assert.Single(men.crewMember);
        Assert.Equal(("Ahab", false, true), (member.name, member.alive, member.isQuestioned));
    }
}
