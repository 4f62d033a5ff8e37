/*
 * Checks the cameras against scripted input. Wheel and Drag feed the mouse wheel and buttons to
 * Host for single frames, and the tests read back camera positions and rotations. They cover
 * scroll height and edge scroll with their limits, following the lure and the ship, the orbit
 * camera, capped shake, and cinematic keys with slow motion. They also cover the extra text and
 * rain cameras rebuilt on resize, and the fullscreen material's command buffer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Jobs 22–26: camera follow and scroll, orbit, shake, cinematic keys and slow motion, text and rain cameras.
public class CameraTests : GameTest
{
    /// <summary>
    /// Centre of the 1920 by 1080 screen the tests start with; here the edge-scroll term 2 ·
    /// 540/1080 - 1 is 0.
    /// </summary>
    static readonly Vector3 Middle = new Vector3(960, 540, 0);

    /// <summary>
    /// The wheel value lasts one frame and is zeroed afterwards, so each call is one scroll step.
    /// </summary>
    static void Wheel(float y)
    {
        Host.SetScroll(new Vector2(0, y));
        Host.Step();
        Host.SetScroll(Vector2.zero);
    }

    /// <summary>
    /// Holds the button while the mouse moves for one frame, then releases it for another frame.
    /// </summary>
    static void Drag(int button, Vector3 to)
    {
        Host.SetMouseButton(button, true);
        Host.SetMousePosition(to);
        Host.Step();
        Host.SetMouseButton(button, false);
        Host.Step();
    }

    [Fact]
    public void CameraFollowsTheShipWithScrolledHeightInLimitsAndFollowsTheLureAndBack()
    {
        GamDataCollector data = Collector();
        GameObject ship = Ship();
        Transform cam = MainCamera(new Vector3(0, 0, -60), ship).transform;
        Camera_scroll scroll = cam.GetComponent<Camera_scroll>();
        Host.SetMousePosition(Middle);
        // One notch down lowers the camera from 0 to -10. With the main menu open, the wheel does
        // nothing.
        Wheel(-1);
        Assert.Equal(-10f, cam.position.y, 3);
        data.mainMenu.SetActive(true);
        Wheel(-1);
        Assert.Equal(-10f, cam.position.y, 3);
        data.mainMenu.SetActive(false);
        // Ten notches down stop at the lower limit, -69.99.
        Wheel(-10);
        Assert.Equal(-69.99f, cam.position.y, 3);
        Host.SetMousePosition(new Vector3(960, 1075, 0));
        // With the mouse 5 pixels from the top, ten frames of edge scroll move the camera by 10 ·
        // 0.3 · (2 · 1075/1080 - 1) ≈ 2.97, to about -67.02.
        Host.Run(10 / 60f);
        Assert.Equal(-69.99f + 10 * 0.3f * (2 * 1075f / 1080 - 1), cam.position.y, 3);
        Host.SetMousePosition(Middle);
        // Ten notches up stop at the upper limit, 1.99.
        Wheel(10);
        Assert.Equal(1.99f, cam.position.y, 3);

        scroll.followBait = true;
        scroll.followTarget = Make("Lure", new Vector3(6, -40, 0));
        Host.Step();
        // Following the lure, the camera takes the lure's x and y and keeps its z of -60.
        Assert.Equal(new Vector3(6, -40, -60), cam.position);

        scroll.followBait = false;
        ship.transform.position = new Vector3(-3, 1, 0);
        Host.Step();
        // Back on the ship at y = 1, the camera sits at 2.99, the ship's y plus the scrolled 1.99.
        Assert.Equal(new Vector3(-3, 2.99f, -60), cam.position);
    }

    [Fact]
    public void SecondScrollCameraKeepsItsHeightOverTheLure()
    {
        GameObject cam = MainCamera(new Vector3(0, -5, -60), Ship()).gameObject;
        // The first scroll script is turned off, so only Camera_scroll2 moves this camera.
        cam.GetComponent<Camera_scroll>().enabled = false;
        Camera_scroll2 scroll = cam.AddComponent<Camera_scroll2>();
        Host.SetMousePosition(Middle);
        Wheel(5);
        Host.Step();
        Assert.Equal(1.99f, cam.transform.position.y, 3);

        scroll.followBait = true;
        scroll.followTarget = Make("Lure", new Vector3(5, -30, 0));
        Host.Step();
        // The scrolled 1.99 stays as a height over the lure: -30 + 1.99 = -28.01.
        Assert.Equal(new Vector3(5, -28.01f, -60), cam.transform.position);
    }

    [Fact]
    public void OrbitCameraPansZoomsAndRotatesWithTheMouseButtons()
    {
        CameraControl orbit = Make("Orbit").AddComponent<CameraControl>();
        Host.SetMousePosition(new Vector3(100, 100, 0));
        Host.Step();

        // The middle button pans to (100, 0, -10), and the right button then zooms out by one, to
        // z = -11. The left button, dragged 100 right and 10 down, turns to 10° yaw and 1° pitch
        // and orbits (100, 0, 0) at distance 11. Dragging 110 up brings the pitch down only to 0.
        Drag(2, new Vector3(110, 100, 0));
        Assert.Equal(new Vector3(100, 0, -10), orbit.transform.position);
        Drag(1, new Vector3(120, 100, 0));
        Assert.Equal(new Vector3(100, 0, -11), orbit.transform.position);
        Drag(0, new Vector3(220, 90, 0));
        Near(new Vector3(1, 10, 0), orbit.transform.rotation.eulerAngles);
        Near(Quaternion.Euler(1, 10, 0) * new Vector3(0, 0, -11) + new Vector3(100, 0, 0), orbit.transform.position);
        Drag(0, new Vector3(220, 200, 0));
        Near(new Vector3(0, 10, 0), orbit.transform.rotation.eulerAngles);
    }

    [Fact]
    public void ShakeMovesTheCameraUntilTheCappedStressFades()
    {
        // One camera follows the ship, the other stands still.
        Vector3 at = new Vector3(0, 1, -60);
        Transform[] cams = { MainCamera(at, Ship()).transform, MainCamera(at).transform };
        Collector();
        Host.SetMousePosition(Middle);
        Host.Run(0.5f);
        Assert.All(cams, cam => Assert.Equal(at, cam.position));
        foreach (Transform cam in cams)
        {
            // Each camera gets stress 0.6 twice. After half a second both have moved, and 0.2 s
            // later both are back exactly at the start.
            cam.GetComponent<CameraShake>().InduceStress(0.6f);
            cam.GetComponent<CameraShake>().InduceStress(0.6f);
        }
        Host.Run(0.5f);
        Assert.All(cams, cam => Assert.NotEqual(at, cam.position));
        Host.Run(0.2f);
        Assert.All(cams, cam => Assert.Equal(at, cam.position));
    }

    [Fact]
    public void CinematicKeysLiftAndSlowAndSlowMoSetsTimeSteps()
    {
        SlowMo slow = Make("SlowMo").AddComponent<SlowMo>();
        slow.SetSlowMotion(true);
        Assert.Equal(0.7f, Time.timeScale);
        // Slow motion scales fixedDeltaTime with timeScale: 0.02 · 0.7 = 0.014.
        Assert.Equal(0.014f, Time.fixedDeltaTime, 5);
        slow.SetSlowMotion(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);

        GameObject cam = Make("CinematicCam").AddComponent<CinematicCameraControls>().gameObject;
        // Holding Space for one second lifts the cinematic camera to y = 1, and pressing E sets
        // timeScale to 0.01.
        Host.SetKey(KeyCode.Space, true);
        Host.Run(1);
        Host.SetKey(KeyCode.Space, false);
        Assert.Equal(1f, cam.transform.position.y, 3);
        Assert.Contains("space pressed", Log);
        Press(KeyCode.E);
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Contains("e pressed", Log);
    }

    [Fact]
    public void TextAndRainCamerasAreBuiltAndRebuiltOnResize()
    {
        Camera main = MainCamera(new Vector3(0, 5, -60));
        main.gameObject.AddComponent<Tonemapping>();
        TextCamera3D text = main.gameObject.AddComponent<TextCamera3D>();
        text.rainMaterial = new Material(Shader.Find("Rain"));

        void Built(int w, int h)
        {
            // Both extra cameras are children of the main camera and cull layers 8 and 9. Together
            // with the main camera they make three cameras in all.
            Camera textCam = text.textCam.GetComponent<Camera>(), rainCam = text.rainCam.GetComponent<Camera>();
            Assert.Equal(3, Object.FindObjectsOfType<Camera>().Length);
            Assert.Equal((main.transform, main.transform), (textCam.transform.parent, rainCam.transform.parent));
            Assert.Equal((1 << 8, 1 << 9), (textCam.cullingMask, rainCam.cullingMask));
            // The text camera has no Tonemapping or TextCamera3D, and the rain camera has no
            // CameraShake; the rain camera has its own Tonemapping at exposure 1.5 and a fully
            // transparent background.
            Assert.False(textCam.GetComponent<Tonemapping>() || textCam.GetComponent<TextCamera3D>() || rainCam.GetComponent<CameraShake>());
            Assert.Equal(1.5f, rainCam.GetComponent<Tonemapping>().exposureAdjustment);
            Assert.Equal(new Color(0, 0, 0, 0), rainCam.backgroundColor);
            RawImage[] images = rainCam.GetComponentsInChildren<RawImage>();
            // The rain camera's raw images show the text and rain targets at screen size, the
            // second drawn with rainMaterial. The rain target is also the global _RainCamTX.
            Assert.Equal(new Texture[] { textCam.targetTexture, rainCam.targetTexture }, images.Select(i => i.texture));
            Assert.All(images, i => Assert.Equal(new Vector2(w, h), i.rectTransform.sizeDelta));
            Assert.Same(text.rainMaterial, images[1].material);
            Assert.Same(rainCam.targetTexture, Shader.GetGlobalTexture("_RainCamTX"));
        }

        Host.Step();
        Built(1920, 1080);
        Texture[] old = { text.textCam.GetComponent<Camera>().targetTexture, text.rainCam.GetComponent<Camera>().targetTexture };
        // After a resize to 1280 by 720 the cameras are rebuilt at that size, and the old targets
        // compare equal to null, as destroyed Unity objects do.
        Host.SetScreenSize(1280, 720);
        Host.Step();
        Built(1280, 720);
        Assert.All(old, t => Assert.True(t == null));
    }

    [Fact]
    public void FullscreenMaterialAddsItsCommandBuffer()
    {
        GameObject go = Make("LowResCam", default, null, false);
        RenderMaterialFullscreen render = go.AddComponent<RenderMaterialFullscreen>();
        render.material = new Material(Shader.Find("Pixelate"));
        go.SetActive(true);
        // PropertyToID gives the same id for the same name, so the test can name the component's
        // temporary target.
        int id = Shader.PropertyToID("_LowResRenderTarget");
        // Enabling the object adds one buffer before forward opaque. It takes a 100 by 100
        // temporary target, blits it through the Pixelate material, copies it to the camera target
        // and releases it.
        CommandBuffer buffer = Assert.Single(go.GetComponent<Camera>().GetCommandBuffers(CameraEvent.BeforeForwardOpaque));
        Assert.Equal(new[] { $"GetTemporaryRT {id} 100x100 depth 0 Trilinear ARGB32", $"Blit {id} -> {id} with Pixelate",
            $"Blit {id} -> CameraTarget", $"ReleaseTemporaryRT {id}" }, buffer.Commands);
    }
}
