/*
 * Builds two extra cameras as copies of the main camera. One renders only the "3D-text" layer into
 * a screen-sized render texture, and the other renders only the "PE_RAINCAM" layer into a second
 * one. Each copy is stripped of scripts and children, untagged, and parented to the main camera so
 * it moves with it. Both textures are shown full-screen through RawImages on a screen-space
 * overlay canvas, and the rain texture is also published to shaders as _RainCamTX. Start builds
 * this setup once, and LateUpdate tears it down and rebuilds it whenever the screen size differs
 * from the cached width and height.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCamera3D : MonoBehaviour
{

    /// <summary>
    /// The camera being copied. It is re-read from Camera.main on every rebuild, so it follows
    /// whichever camera currently carries the MainCamera tag.
    /// </summary>
    private GameObject orgCam;
    public GameObject textCam;
    /// <summary>
    /// The screen size the render textures were built for. LateUpdate compares it against Screen
    /// every frame, and any Inspector value is overwritten in Start.
    /// </summary>
    public int screenWidth;
    public int screenHeight;

    private GameObject rtImage;

    /// <summary>
    /// Target texture of textCam, sized to the screen when created. A RenderTexture keeps that size
    /// afterwards, which is why a screen resize forces a full rebuild.
    /// </summary>
    private RenderTexture rt;

    public GameObject rainCam;
    private RenderTexture rainTX;
    private GameObject rainImage;

    /// <summary>
    /// Assigned to the RawImage that shows rainTX, so the rain texture is drawn through this
    /// material instead of the default UI material.
    /// </summary>
    public Material rainMaterial;

    /// <summary>
    /// Written to the Tonemapping exposureAdjustment of both copies while building; it is not read
    /// again until the next rebuild.
    /// </summary>
    public float textEmission = 1.5f;

    /// <summary>
    /// When false, the first PostEffectsBase-derived component found on each copy is destroyed.
    /// </summary>
    public bool postProOn = true;

    // Start is called before the first frame update
    void Start()
    {
        

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        orgCam = Camera.main.gameObject;
        // The clone is placed at this object's position and starts with every component and child
        // of the main camera; it is parented to the main camera further down.
        textCam = Instantiate(orgCam, this.transform.position, Quaternion.identity);
        textCam.name = "TextCamera3D";
        // Also keeps Camera.main resolving to the original, since Camera.main only finds cameras
        // tagged MainCamera.
        textCam.tag = "Untagged"; //disable camera follow movement.

        // DestroyImmediate removes the copied components before the clone's own Start can run; a
        // copied TextCamera3D would otherwise build a clone of its own, and so on.
        DestroyImmediate(textCam.GetComponent<TextCamera3D>());
        DestroyImmediate(textCam.GetComponent<RenderWireFrame>()); //Remove this script from the new Cam (avoid infinite loop).
        DestroyImmediate(textCam.GetComponent<OceanDebugGUI>()); //Remove unneese scripts
        DestroyImmediate(textCam.GetComponent<Sleeper>());
        DestroyImmediate(textCam.GetComponent<VolumetricLightRenderer>());
        DestroyImmediate(textCam.GetComponent<Camera_scroll>());
        DestroyImmediate(textCam.GetComponent<Camera_scroll2>());
        DestroyImmediate(textCam.GetComponent<FollowTarget_X_Y>());
        DestroyImmediate(textCam.GetComponent<GlobalShaderVariables>());
        DestroyImmediate(textCam.GetComponent<CameraShake>());
        DestroyImmediate(textCam.GetComponent<CameraUnderAction>());
        DestroyImmediate(textCam.GetComponent<Yangrc.VolumeCloud.VolumeCloudRenderer>()); 
        DestroyImmediate(textCam.GetComponent<FilterChanger>());
        DestroyImmediate(textCam.GetComponent<FilterChanger>());

        // Children of the main camera were copied too. Destroy is deferred to the end of the
        // frame, so removing them while iterating does not disturb the loop.
        foreach (Transform child in textCam.transform)
        {
            Destroy(child.gameObject);
        }
        textCam.transform.parent = orgCam.transform;

        // 16-bit depth buffer and 8 bits per channel including alpha, at the current screen size,
        // e.g. 1920x1080.
        rt = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        rt.name = "Text3D";

        // The mask holds just the "3D-text" layer bit, so this copy draws nothing else; the OR
        // below sets the same bit again.
        LayerMask mask = LayerMask.GetMask("3D-text");

        textCam.GetComponent<Camera>().cullingMask = mask;


        // SolidColor clears to the camera's background colour each frame instead of a skybox;
        // textCam keeps the colour copied from the main camera.
        textCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        textCam.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("3D-text");

        textCam.GetComponent<Camera>().targetTexture = rt;
        textCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().exposureAdjustment = textEmission;

        if (postProOn == false)
        {
            Destroy(textCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>());
        }


        //Needs to add render texture to screen.
        GameObject can = new GameObject();
        can.name = "rtCanvas";
        can.transform.parent = textCam.transform;
        can.AddComponent<Canvas>();
        // ScreenSpaceOverlay draws the canvas over everything the cameras render; sortingOrder -1
        // places it beneath overlay canvases with order 0 or higher.
        can.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        can.GetComponent<Canvas>().sortingOrder = -1;
        can.AddComponent<CanvasScaler>();

        rtImage = new GameObject();
        rtImage.name = "DialogAndNamesRT";
        rtImage.transform.parent = can.transform;
        rtImage.AddComponent<RawImage>();
        rtImage.GetComponent<RawImage>().texture = rt;
        rtImage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // SetNativeSize makes the RawImage as large as its texture, i.e. the screen size, so
        // centred at the canvas origin it covers the whole screen.
        rtImage.GetComponent<RawImage>().SetNativeSize();


        // Cloning textCam copies its camera settings, its target texture and the canvas just
        // built. The canvas copy is removed by the child loop below, and the camera settings are
        // then overwritten.
        rainCam = Instantiate(textCam, this.transform.position, Quaternion.identity);
        rainCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>().enabled = true;
        rainCam.name = "RainCamera";
        rainCam.tag = "Untagged"; //disable camera follow movement.

        foreach (Transform child in rainCam.transform)
        {
            Destroy(child.gameObject);
        }
        rainCam.transform.parent = orgCam.transform;

        rainTX = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        rainTX.name = "RainCamTX";

        LayerMask rainMask = LayerMask.GetMask("PE_RAINCAM");

        rainCam.GetComponent<Camera>().cullingMask = rainMask;
        rainCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        rainCam.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("PE_RAINCAM");
        rainCam.GetComponent<Camera>().targetTexture = rainTX;
        // A fully transparent clear colour, so pixels with no rain stay at alpha 0 in rainTX and
        // the scene shows through the rain image.
        rainCam.GetComponent<Camera>().backgroundColor = new Color32(0, 0, 0, 0);
        rainCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().exposureAdjustment = textEmission;

        if (postProOn == false)
        {
            Destroy(rainCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>());
        }
   

        // Added after rtImage under the same canvas, so UI sibling order draws it on top of the
        // text image.
        rainImage = new GameObject();
        rainImage.name = "RainImage";
        rainImage.transform.parent = can.transform;
        rainImage.AddComponent<RawImage>();
        rainImage.GetComponent<RawImage>().texture = rainTX;
        rainImage.GetComponent<RawImage>().material = rainMaterial;
        rainImage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        rainImage.GetComponent<RawImage>().SetNativeSize();


        // Lets any shader read the rain camera's output through the global _RainCamTX property.
        Shader.SetGlobalTexture("_RainCamTX", rainTX);

        // Moved only now, after the clone's children were queued for removal, so that cleanup does
        // not take this canvas; from here on it is destroyed together with rainCam.
        can.transform.SetParent(rainCam.transform);


        // rainCam was cloned while textCam still had its Tonemapping, so removing textCam's copy
        // here leaves the rain camera's own component in place.
        Destroy(textCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>());


        Destroy(textCam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>());


    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The screen size can change at runtime, for example through a window resize. When it does,
    /// both cameras, their textures and the canvas are rebuilt at the new size, so going from
    /// 1920x1080 to 1280x720 replaces both 1920x1080 textures.
    /// </summary>
    private void LateUpdate()
    {
        //We'll need to readjust if the screenSize has changed.
        if (Screen.height != screenHeight || Screen.width != screenWidth)
        {
            // Destroying the cameras also removes the canvas and images parented under them; their textures go too.
            Destroy(textCam);
            Destroy(rainCam);
            // Destroy is deferred to the end of the frame, so the old objects still exist while
            // their replacements are built below.
            Destroy(rt);
            Destroy(rainTX);


            // Cached before rebuilding, so the size check stays false on the following frames
            // until the size changes again.
            screenWidth = Screen.width;
            screenHeight = Screen.height;

            orgCam = Camera.main.gameObject;
            textCam = Instantiate(orgCam, this.transform.position, Quaternion.identity);
            textCam.name = "TextCamera3D";
            textCam.tag = "Untagged"; //disable camera follow movement.

            DestroyImmediate(textCam.GetComponent<TextCamera3D>());
            DestroyImmediate(textCam.GetComponent<RenderWireFrame>()); //Remove this script from the new Cam (avoid infinite loop).
            DestroyImmediate(textCam.GetComponent<OceanDebugGUI>()); //Remove unneese scripts
            DestroyImmediate(textCam.GetComponent<Sleeper>());
            DestroyImmediate(textCam.GetComponent<VolumetricLightRenderer>());
            DestroyImmediate(textCam.GetComponent<Camera_scroll>());
            DestroyImmediate(textCam.GetComponent<Camera_scroll2>());
            DestroyImmediate(textCam.GetComponent<FollowTarget_X_Y>());
            DestroyImmediate(textCam.GetComponent<GlobalShaderVariables>());
            DestroyImmediate(textCam.GetComponent<CameraShake>());
            DestroyImmediate(textCam.GetComponent<CameraUnderAction>());
            DestroyImmediate(textCam.GetComponent<Yangrc.VolumeCloud.VolumeCloudRenderer>());
            DestroyImmediate(textCam.GetComponent<FilterChanger>());
            DestroyImmediate(textCam.GetComponent<FilterChanger>());




            // Destroy only takes effect at the end of the frame, so the Tonemapping lookups
            // further down still find this component.
            Destroy(textCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>());




            Destroy(textCam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>());


            foreach (Transform child in textCam.transform)
            {
                Destroy(child.gameObject);
            }
            textCam.transform.parent = orgCam.transform;

            rt = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
            rt.name = "Text3D";

            LayerMask mask = LayerMask.GetMask("3D-text");

            textCam.GetComponent<Camera>().cullingMask = mask;


            textCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            textCam.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("3D-text");

            textCam.GetComponent<Camera>().targetTexture = rt;
            textCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().exposureAdjustment = textEmission;

            if (postProOn == false)
            {
                Destroy(textCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>());
            }

            
            //Needs to add render texture to screen.
            GameObject can = new GameObject();
            can.name = "rtCanvas";
            can.transform.parent = textCam.transform;
            can.AddComponent<Canvas>();
            can.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            can.GetComponent<Canvas>().sortingOrder = -1;
            can.AddComponent<CanvasScaler>();

            rtImage = new GameObject();
            rtImage.name = "DialogAndNamesRT";
            rtImage.transform.parent = can.transform;
            rtImage.AddComponent<RawImage>();
            rtImage.GetComponent<RawImage>().texture = rt;
            rtImage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            rtImage.GetComponent<RawImage>().SetNativeSize();


            rainCam = Instantiate(textCam, this.transform.position, Quaternion.identity);
            rainCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>().enabled = true;
            rainCam.name = "RainCamera";
            rainCam.tag = "Untagged"; //disable camera follow movement.

            foreach (Transform child in rainCam.transform)
            {
                Destroy(child.gameObject);
            }
            rainCam.transform.parent = orgCam.transform;

            rainTX = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
            rainTX.name = "RainCamTX";

            LayerMask rainMask = LayerMask.GetMask("PE_RAINCAM");

            rainCam.GetComponent<Camera>().cullingMask = rainMask;
            rainCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
            rainCam.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("PE_RAINCAM");
            rainCam.GetComponent<Camera>().targetTexture = rainTX;
            rainCam.GetComponent<Camera>().backgroundColor = new Color32(0, 0, 0, 0);
            rainCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().exposureAdjustment = textEmission;

            if (postProOn == false)
            {
                Destroy(rainCam.GetComponent<UnityStandardAssets.ImageEffects.PostEffectsBase>());
            }


            rainImage = new GameObject();
            rainImage.name = "RainImage";
            rainImage.transform.parent = can.transform;
            rainImage.AddComponent<RawImage>();
            rainImage.GetComponent<RawImage>().texture = rainTX;
            rainImage.GetComponent<RawImage>().material = rainMaterial;
            rainImage.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            rainImage.GetComponent<RawImage>().SetNativeSize();


            Shader.SetGlobalTexture("_RainCamTX", rainTX);

            // Same step as in Start: the canvas joins rainCam only after the clone's copied
            // children have been queued for removal.
            can.transform.SetParent(rainCam.transform);

            Destroy(textCam.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>());



            Destroy(textCam.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>());
        }
    }
}
