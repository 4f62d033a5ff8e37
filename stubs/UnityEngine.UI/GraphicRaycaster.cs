// Stand-in for UnityEngine.UI's GraphicRaycaster (the Unity engine can't be had here): lists the
// enabled graphics on active objects under its canvas with raycastTarget whose screen rect holds the
// pointer, top-most (last drawn: later in the hierarchy) first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
            var canvas = GetComponent<Canvas>();
            int order = canvas != null ? canvas.sortingOrder : 0;
            var hits = new List<RaycastResult>();
            int depth = 0;
            Collect(transform, eventData.position, order, ref depth, hits);
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        void Collect(Transform t, Vector2 p, int order, ref int depth, List<RaycastResult> hits) {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var g in t.GetComponents<Graphic>()) {
                depth++;
                if (g.enabled && g.raycastTarget && g.ContainsScreenPoint(p))
                    hits.Add(new RaycastResult { gameObject = g.gameObject, module = this, sortingOrder = order, depth = depth });
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), p, order, ref depth, hits);
        }
    }
}
