// Stand-in for UnityEngine.Events' UnityEvent and UnityAction (the Unity engine can't be had here):
// a plain list of listeners, called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public partial class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            if (call != null) listeners.Add(call);
        }

        // Removes every registration of the same target and method, as Unity does.
        public void RemoveListener(UnityAction call) {
            listeners.RemoveAll(l => l == call);
        }

        public void Invoke() {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
