/*
 * Drives the UI scripts with simulated mouse, click and key input, then checks the resulting
 * sounds, colours, scales, menu states and materials. Canvas and Widget build images and buttons
 * at screen points under a canvas with a GraphicRaycaster, adding one EventSystem per scene, so
 * Hover and Click hit them by screen position. Hover moves the mouse and steps one frame, so enter
 * and exit callbacks have run before each assertion. Tooltips builds three box stations in view of
 * a camera plus a TooltipControl with an outline and an indicator material, and the last two tests
 * look for these among each renderer's shared materials.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Jobs 21 (UI sounds), 27 (main menu buttons and events), 28 (pause), 29 (tooltips and highlights), 31 (help image).
public class UiTests : GameTest
{
    /// <summary>
    /// A screen point outside every widget and station, used to trigger exits.
    /// </summary>
    static readonly Vector3 Away = new Vector3(1800, 1000, 0);

    // An overlay canvas and the scene's event system.
    static Transform Canvas(string name = "Canvas")
    {
        GameObject canvas = Make(name);
        canvas.AddComponent<GraphicRaycaster>();
        // Reuses the scene's EventSystem if there is one, so a second canvas does not add another.
        if (EventSystem.current == null) Make("EventSystem").AddComponent<EventSystem>();
        return canvas.transform;
    }

    static GameObject Widget(string name, Transform parent, Vector3 screen, bool button = false, bool active = true)
    {
        GameObject go = Make(name, screen, parent, active);
        // A 100 by 40 image gives the raycaster a target around the given screen point.
        go.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100, 40);
        if (button) go.AddComponent<Button>();
        return go;
    }

    static void Hover(Vector3 screen)
    {
        Host.SetMousePosition(screen);
        Host.Step();
    }

    [Fact]
    public void MainCanvasButtonsGetHoverAndClickSounds()
    {
        Audio();
        Transform main = Canvas("Main Canvas");
        Vector3 at = new Vector3(200, 200, 0);
        Widget("Play", main, at, true);
        // Built inactive: it still receives a UISfx, so inactive children of Main Canvas are
        // included, while the button under the other canvas receives none.
        GameObject hidden = Widget("Hidden", main, at, true, false);
        GameObject other = Widget("Other", Canvas(), at + new Vector3(0, 300, 0), true);
        Make("UISFX").AddComponent<UISFXAdder>();
        Assert.NotNull(hidden.GetComponent<UISfx>());
        Assert.Null(other.GetComponent<UISfx>());

        // Entering plays Blip01 and sets the static UIHover flag, the click plays Click01, and
        // leaving plays Blip02 and clears the flag. The one-shot list must hold exactly these
        // three, in order.
        Hover(at);
        Assert.True(UISfx.UIHover);
        Click(at);
        Hover(Away);
        Assert.False(UISfx.UIHover);
        Assert.Equal(new[] { "event:/UI/UIBlip01", "event:/UI/UIClick01", "event:/UI/UIBlip02" }, Sounds("oneshot"));
    }

    [Fact]
    public void MenuButtonLightsSoundsAndRaisesItsEventToListeners()
    {
        AudioManager audio = Audio();
        Vector3 at = new Vector3(300, 300, 0);
        GameObject go = Widget("NewGame", Canvas(), at);
        TextMeshProUGUI label = null;
        // Two labels go under the button and only the last one is kept and checked.
        for (int i = 0; i < 2; i++) label = Make("Text" + i, at, go.transform).AddComponent<TextMeshProUGUI>();
        // The listener is created inactive and activated only after its Event and Response are
        // set, so it is enabled fully wired.
        GameObject listening = Make("Listener", default, null, false);
        GameEventListener listener = listening.AddComponent<GameEventListener>();
        // The same GameEvent asset serves as the button's buttonClickEvent and the listener's
        // Event, so a click reaches the Response, which plays the main-menu ambience.
        listener.Event = go.AddComponent<MainMenuButton>().buttonClickEvent = ScriptableObject.CreateInstance<GameEvent>();
        listener.Response = new UnityEvent();
        listener.Response.AddListener(audio.PlayMainMenuAmbient);
        listening.SetActive(true);
        // Labels rest at grey (220, 220, 220), turn white while hovered and go back to grey on
        // exit.
        Color grey = new Color32(220, 220, 220, 255);
        Assert.Equal(grey, label.color);

        Hover(at);
        Assert.Equal(Color.white, label.color);
        Click(at);
        // The raise is logged with the name of the listener that received it.
        Assert.Contains("Event raised for: Listener (GameEventListener)", Log);
        Assert.Contains("event:/SFX/Environment/OceanCalm01", Sounds("start"));
        Hover(Away);
        Assert.Equal(grey, label.color);
        Assert.Equal(new[] { "event:/UI/UIBlip01", "event:/UI/UIClick01", "event:/UI/UIBlip02" }, Sounds("oneshot"));

        // With the listener disabled, another click must not start OceanCalm01 again, so it stays
        // at one start.
        listening.SetActive(false);
        Click(at);
        Assert.Single(Sounds("start"), s => s.EndsWith("OceanCalm01"));
    }

    [Fact]
    public void HelpImageGrowsOnHoverAndShrinksOnExit()
    {
        Vector3 at = new Vector3(500, 500, 0);
        GameObject help = Widget("Help", Canvas(), at);
        help.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        // On enter the scale of 0.5 becomes 0.55, and on exit it returns exactly to 0.5.
        help.AddComponent<HelpImage>();
        Hover(at);
        Assert.Equal(new Vector3(0.55f, 0.55f, 1), help.transform.localScale);
        Hover(Away);
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), help.transform.localScale);
    }

    [Fact]
    public void PauseKeyTogglesPauseMenusAndBookAndMainMenuReloads()
    {
        PauseController pause = Make("Pause").AddComponent<PauseController>();
        pause.pauseKey = KeyCode.Escape;
        pause.mainMenu = Make("MainMenu", default, null, false);
        pause.craftingMenu = Make("Crafting");
        pause.pauseMenu = Make("PauseMenu", default, null, false);

        // With no main menu showing, Escape pauses: timeScale becomes 0, the pause menu turns on
        // and the crafting menu turns off. A second press reverses all three.
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pause.pauseMenu.activeSelf && !pause.craftingMenu.activeSelf);
        Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(!pause.pauseMenu.activeSelf && pause.craftingMenu.activeSelf);
        // While the main menu is active, Escape does not open the pause menu.
        pause.mainMenu.SetActive(true);
        Press(KeyCode.Escape);
        Assert.False(pause.pauseMenu.activeSelf);
        pause.mainMenu.SetActive(false);

        GameObject book = Make("Book", default, null, false);
        BookGenerator pages = book.AddComponent<BookGenerator>();
        pages.craftingMenu = pause.craftingMenu;
        pages.tutorialMenu = Make("Tutorial", default, null, false);
        pages.header = Make("Header");
        pages.crewSelectionList = new[] { Make("Left"), Make("Right") };
        // An active BookGenerator also keeps Escape from opening the pause menu. SetPause(true)
        // then hides the book, and MainMenu() shows it again.
        book.SetActive(true);
        Press(KeyCode.Escape);
        Assert.False(pause.pauseMenu.activeSelf);
        pause.SetPause(true);
        Assert.False(book.activeSelf);
        pause.MainMenu();
        Assert.True(book.activeSelf);
        Host.Step();
        // One step later the pause controller and the book are both destroyed; Unity's bool
        // conversion is false for destroyed objects.
        Assert.False(pause || book);
    }

    /// <summary>
    /// Set by Tooltips and shared by the two tooltip tests.
    /// </summary>
    TooltipControl tips;
    GameObject door, cannon, turret;

    // The ship's stations seen from the camera, each with its own material, and the tooltip control.
    void Tooltips()
    {
        Ocean();
        MainCamera(new Vector3(0, 5, -20));
        Collector();
        tips = Make("Tooltips").AddComponent<TooltipControl>();
        tips.door = door = Clickable("Door", new Vector3(0, 5, 0));
        tips.cannon = cannon = Clickable("Cannon", new Vector3(-8, 5, 0));
        tips.turret = turret = Clickable("Turret", new Vector3(8, 5, 0));
        tips.tooltipPrefab = Host.MakePrefab("Tip");
        // The tooltip prefab gets a TextMeshPro child, which is where the shown tooltip's text is
        // read.
        Make("Text", default, tips.tooltipPrefab.transform).AddComponent<TextMeshPro>();
        tips.mouseOverMaterial = new Material(Shader.Find("Outline"));
        tips.indicatorHighlight = new Material(Shader.Find("Indicator"));
    }

    static GameObject Clickable(string name, Vector3 position)
    {
        GameObject go = Box(name, position, new Vector3(2, 2, 2));
        // The test later expects a single material named after the station once the highlights are
        // removed.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(name));
        return go;
    }

    /// <summary>
    /// Highlights are found by their presence in the renderer's shared material array.
    /// </summary>
    static bool Has(GameObject go, Material m) => go.GetComponent<MeshRenderer>().sharedMaterials.Contains(m);

    [Fact]
    public void HoverShowsTheTooltipAfterMinHoverTimeWithAnOutline()
    {
        Tooltips();
        door.AddComponent<TooltipDisplayer>().tooltip = "Crew quarters";
        // The outline is applied at once. The tip is absent at 0.9 seconds and present by 1.1, so
        // the hover threshold lies between the two.
        Hover(ScreenOf(door.transform.position));
        Assert.True(Has(door, tips.mouseOverMaterial));
        Host.Run(0.9f);
        Assert.Null(GameObject.Find("Tip(Clone)"));
        Host.Run(0.2f);
        GameObject tip = GameObject.Find("Tip(Clone)");
        Assert.Equal("Crew quarters", tip.GetComponentInChildren<TextMeshPro>().text);
        // (0, 7, 0) is two units above the door's centre at (0, 5, 0).
        Assert.Equal(new Vector3(0, 7, 0), tip.transform.position);

        // Leaving deactivates the tip without destroying it and removes the outline, so only the
        // station's own material remains.
        Hover(Away);
        Host.Step();
        Assert.False(tip.activeSelf);
        Assert.Equal("Door", Assert.Single(door.GetComponent<MeshRenderer>().sharedMaterials).name);
    }

    [Fact]
    public void FreeStationsFlashAndBelranorLedsCycleColours()
    {
        Tooltips();
        // With belranorLED set, the outline colour cycles through hues once a second: the hue is
        // Time.time wrapped into 0 to 1.
        GamDataCollector.instance.belranorLED = true;
        Make("CrewSpawner").AddComponent<Man_SpawnControl>().enabled = false;
        Host.SetMousePosition(Away);

        // At 1.75 seconds the door and turret show the indicator but the cannon does not. Half a
        // second later neither flashes, so the highlight blinks. Setting cannonRepair makes the
        // cannon flash as well.
        Host.Run(1.75f);
        Assert.True(Has(door, tips.indicatorHighlight) && Has(turret, tips.indicatorHighlight));
        Assert.False(Has(cannon, tips.indicatorHighlight));
        Assert.Equal(Color.HSVToRGB(Mathf.Repeat(Time.time, 1), 1, 1), tips.mouseOverMaterial.GetColor("_OutlineColor"));
        Host.Run(0.5f);
        Assert.False(Has(door, tips.indicatorHighlight) || Has(turret, tips.indicatorHighlight));

        GamDataCollector.instance.cannonRepair = true;
        Host.Run(0.5f);
        Assert.True(Has(cannon, tips.indicatorHighlight));
    }
}
