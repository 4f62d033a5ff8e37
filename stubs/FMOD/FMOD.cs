// Stand-in for the FMOD for Unity audio package (FMOD, FMOD.Studio, FMODUnity; it can't be had here):
// no banks are loaded and nothing sounds. Every start, stop and one-shot is recorded in order with its
// path and volume through Host.Record, for the host to read from Host.Sounds. Every event is a plain
// 2000 ms long, so a voiced line stays up while it would play.
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    // A handle: copies refer to the same instance, as FMOD's handles do. The default handle is invalid.
    public partial struct EventInstance
    {
        internal sealed class State
        {
            public string path;
            public float volume = 1f;
        }

        internal State state;

        public RESULT start() {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            Host.Record("start", state.path, state.volume);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode) {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            Host.Record("stop", state.path, state.volume);
            return RESULT.OK;
        }

        // The instance is freed once it stops; nothing sounds here, so nothing is held.
        public RESULT release() => state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;

        public RESULT setVolume(float volume) {
            if (state == null) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }
    }

    public partial struct EventDescription
    {
        // No banks are loaded, so every event has the same plain length.
        public RESULT getLength(out int length) {
            length = 2000;
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public static partial class RuntimeManager
    {
        public static EventInstance CreateInstance(string path) =>
            new EventInstance { state = new EventInstance.State { path = path } };

        public static void PlayOneShot(string path, Vector3 position = default) =>
            Host.Record("oneshot", path, 1f);

        public static void PlayOneShotAttached(string path, GameObject gameObject) =>
            Host.Record("oneshot", path, 1f);

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody = null) { }

        public static EventDescription GetEventDescription(string path) => new EventDescription();
    }
}
