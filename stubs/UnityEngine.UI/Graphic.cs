// Stand-in for UnityEngine.UI's Graphic, Image and RawImage (the Unity engine can't be had here):
// nothing is drawn; they keep their colour, material and texture, and are hit by GraphicRaycaster.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform => transform as RectTransform;

        // Overlay-canvas rule: the screen rect is position ± sizeDelta / 2 × lossyScale.
        internal bool ContainsScreenPoint(Vector2 p) {
            var rt = rectTransform;
            Vector3 c = transform.position;
            Vector3 s = transform.lossyScale;
            Vector2 size = rt != null ? rt.sizeDelta : Vector2.zero;
            float hx = Mathf.Abs(size.x * s.x) / 2f, hy = Mathf.Abs(size.y * s.y) / 2f;
            return Mathf.Abs(p.x - c.x) <= hx && Mathf.Abs(p.y - c.y) <= hy;
        }
    }

    public partial class Image : Graphic { }

    public partial class RawImage : Graphic
    {
        public Texture texture;

        // Sizes the rect to the texture in pixels.
        public void SetNativeSize() {
            var rt = rectTransform;
            if (texture != null && rt != null) rt.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
