// Stand-ins for the camera effect packages (the image effects, post-processing stack, volumetric
// light, ocean debug GUI, wireframe and shader-variable scripts can't be had here): plain components
// that draw nothing; Tonemapping only keeps its exposure.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public partial class PostEffectsBase : MonoBehaviour { }

    public partial class Tonemapping : PostEffectsBase
    {
        public float exposureAdjustment = 1f;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public partial class PostProcessLayer : MonoBehaviour { }
}

public partial class OceanDebugGUI : MonoBehaviour { }
public partial class VolumetricLightRenderer : MonoBehaviour { }
public partial class RenderWireFrame : MonoBehaviour { }
public partial class GlobalShaderVariables : MonoBehaviour { }
