/*
 * Provides debug hotkeys behind a cheatMode flag that Ctrl+Alt+Shift+C toggles. While the flag is
 * on, function keys save and load through GamDataCollector, toggle camera scripts and spawn loot
 * or fish, and CrewDialogs reads the same flag for its own keys. Start turns the flag off.
 */
using UnityEngine;

public class DebugBinds : MonoBehaviour
{
    public static DebugBinds instance;
    public bool cheatMode;
    int camMode;
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        camMode = 0;
        cheatMode = false;
    }

    // Update is called once per frame
    void Update()
    {
        // All three left modifiers must be held while C goes down; GetKeyDown makes one press flip
        // the flag once.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift) &&
            Input.GetKeyDown(KeyCode.C))
        {
            cheatMode = !cheatMode;
        }
        if(cheatMode)
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                Debug.Log("SaveGame");
                // The camera position is copied into the save data before SaveGame runs, so it is
                // stored with the save.
                GamDataCollector.instance.camPos = Camera.main.transform.position;
                GamDataCollector.instance.SaveGame();
            }

            if (Input.GetKeyDown(KeyCode.F6))
            {
                Debug.Log("LaodGame");
                GamDataCollector.instance.LoadGame();
            }

            if (Input.GetKeyDown(KeyCode.F8))
            {
                // Each component is flipped separately, so states that differ stay different.
                Camera.main.GetComponent<FollowTarget_X_Y>().enabled = !Camera.main.GetComponent<FollowTarget_X_Y>().enabled;
                Camera.main.GetComponent<Camera_scroll>().enabled = !Camera.main.GetComponent<Camera_scroll>().enabled;
                Camera.main.GetComponent<CameraControl>().enabled = !Camera.main.GetComponent<CameraControl>().enabled;
            }

            // GetKey rather than GetKeyDown, so SpawnLoot runs on every frame F12 is held.
            if (Input.GetKey(KeyCode.F12))
            {
                GameController.instance.SpawnLoot();
                
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                GameController.instance.SpawnFish();
            }

            // All three keys must be held, and KillAll repeats on each frame they stay down.
            if (Input.GetKey(KeyCode.K) && Input.GetKey(KeyCode.Y) && Input.GetKey(KeyCode.S))
            {
                Crew.instance.KillAll();
            }
        }
    }
}
