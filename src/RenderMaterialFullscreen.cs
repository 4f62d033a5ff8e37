/*
 * Once, on Awake, attaches a camera command buffer that draws the material into a small temporary
 * texture and stretches it over the camera target before opaque geometry renders.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

[ RequireComponent( typeof( Camera ) ) ]
public class RenderMaterialFullscreen : MonoBehaviour
{
    [ SerializeField ]
    public Material material;
    [ SerializeField, Range( 10f, 200f ) ]
    public int width = 100;
    [ SerializeField, Range( 10f, 200f ) ]
    public int height = 100;

    void Awake()
    {
        int id = Shader.PropertyToID( "_LowResRenderTarget" );
        var cb = new CommandBuffer();
        // Width and height are read only here, so changing them after Awake has no effect.
        cb.GetTemporaryRT( id, width, height, 0, FilterMode.Trilinear, RenderTextureFormat.ARGB32 );
        cb.Blit( id, id, material );
        cb.Blit( id, BuiltinRenderTextureType.CameraTarget );
        cb.ReleaseTemporaryRT( id );
        GetComponent<Camera>().AddCommandBuffer( CameraEvent.BeforeForwardOpaque, cb );
    }
}
