// Stand-in for UnityEngine.EventSystems' EventSystem and its pointer input (the Unity engine can't be
// had here). RaycastAll asks every enabled raycaster, top-most first. Each frame the current event
// system sends pointer enter and exit as the mouse comes over or leaves things, pointer down on a left
// press and a click (Button.onClick) on a release over what was pressed; each goes to the object hit or
// its nearest parent that handles it, to every enabled handler component on that object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem overridden;

        static EventSystem() {
            Host.OnReset += () => { systems.Clear(); overridden = null; };
        }

        // The first enabled event system, unless one was set.
        public static EventSystem current {
            get => overridden ? overridden : (systems.Count > 0 ? systems[0] : null);
            set => overridden = value;
        }

        GameObject entered, exitable, pressedClick;

        void OnEnable() {
            if (!systems.Contains(this)) systems.Add(this);
        }

        void OnDisable() {
            systems.Remove(this);
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
            foreach (var r in FindObjectsOfType<BaseRaycaster>())
                if (r.enabled && r.gameObject.activeInHierarchy) r.Raycast(eventData, raycastResults);
            var sorted = raycastResults.OrderByDescending(x => x.sortingOrder).ThenByDescending(x => x.depth).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        void Update() {
            if (current != this) return;
            var data = new PointerEventData(this) { position = Input.mousePosition };
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            GameObject hit = results.Count > 0 ? results[0].gameObject : null;

            GameObject newExit = HandlerOf<IPointerExitHandler>(hit);
            GameObject newEnter = HandlerOf<IPointerEnterHandler>(hit);
            GameObject oldExit = exitable;
            GameObject oldEnter = entered;
            exitable = newExit;
            entered = newEnter;
            if (oldExit != newExit) Send<IPointerExitHandler>(oldExit, h => h.OnPointerExit(data));
            if (oldEnter != newEnter) Send<IPointerEnterHandler>(newEnter, h => h.OnPointerEnter(data));

            if (Input.GetMouseButtonDown(0)) {
                Send<IPointerDownHandler>(HandlerOf<IPointerDownHandler>(hit), h => h.OnPointerDown(data));
                pressedClick = HandlerOf<IPointerClickHandler>(hit);
            }
            if (Input.GetMouseButtonUp(0)) {
                GameObject released = HandlerOf<IPointerClickHandler>(hit);
                GameObject pressed = pressedClick;
                pressedClick = null;
                if (pressed != null && pressed == released)
                    Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
        }

        static IEnumerable<T> HandlersOn<T>(GameObject go) where T : class {
            if (go == null || !go.activeInHierarchy) yield break;
            foreach (var c in go.GetComponents<Component>())
                if (c is T t && (!(c is Behaviour b) || b.enabled)) yield return t;
        }

        // The object hit or its nearest parent that has an enabled handler of T.
        static GameObject HandlerOf<T>(GameObject go) where T : class {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (HandlersOn<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class {
            foreach (var h in HandlersOn<T>(go).ToList()) call(h);
        }
    }
}
