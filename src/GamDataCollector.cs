/*
 * Holds the ship's game state through one scene-wide instance. Start scans the scene once to find
 * the bait, light, turret, cannon, pinger and crafting canvas. Then each unpaused frame switches
 * crafting mode on a right click or when the camera stops following thrown bait, drags loot on the
 * z = 0 plane and drops bait while crafting. UpgradeWeapon applies a repair or upgrade that a
 * Blueprint allows and resets that Blueprint. SaveGame and LoadGame write and read a JSON file
 * holding the act, pinger level, cannon repair, camera position and the crew list of
 * Man_SpawnControl.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Crest;

public class GamDataCollector : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used; it is null before any Awake.
    /// </summary>
    public static GamDataCollector instance;
    Ray ray;
    RaycastHit hit;
    Vector3 screenPoint;
    Vector3 offset;
    public GameObject drag;
    bool dragging;
    float dist;
    LayerMask layerMask;
    public GameObject canvas;
    GameObject pinger;
    GameObject gun,cannon;
    GameObject bait;
    GameObject light;
    int gunType;
    public int pingerType;
    bool crafting;
    /// <summary>
    /// False while the camera follows bait; the first frame after that runs the crafting toggles
    /// once and sets it back to true.
    /// </summary>
    bool canDropLoot;
    GameObject upgrades;
    public bool cannonRepair;
    public GameObject bigBOAT;
    public GameObject mainMenu;
    public GameObject tutorialButton;
    public GameObject manSpawner;
    public GameObject ocean;
    [Range(1, 4)]
    public int currentAct = 1;
    public bool cutSceneIsPlaying;
    public bool belranorLED;
    public Vector3 camPos;

    /// <summary>
    /// Public fields of a Serializable class, so JsonUtility writes and reads each of them.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public Vector3 camPos;
        public int currentAct;
        public int pingerType;
        public bool cannonRepair;
        public List<CrewMember_variable> crewMember;
    }

    public static bool MainMenuActive()
    {
        // Gives false instead of throwing when no instance or no menu is assigned.
        return instance != null && instance.mainMenu != null && instance.mainMenu.activeInHierarchy;
    }

    public static bool BelranorLEDActive()
    {
        return instance != null && instance.belranorLED;
    }

    public void LoseGame()
    {
        // Restarts the game by reloading the active scene by name; the new scene's object sets
        // instance again in its Awake.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    string SavePath()
    {
        // Lives under Application.persistentDataPath, so it is kept between runs.
        return Path.Combine(Application.persistentDataPath, "save.json");
    }

    public void SaveGame()
    {
        SaveData data = new SaveData();
        data.camPos = camPos;
        data.currentAct = currentAct;
        data.pingerType = pingerType;
        data.cannonRepair = cannonRepair;
        // The save serializes the crew list as it stands at this moment.
        data.crewMember = Man_SpawnControl.instance.crewMember;
        // Overwrites any earlier save.
        File.WriteAllText(SavePath(), JsonUtility.ToJson(data));
    }

    public void LoadGame()
    {
        // A save must already exist, because File.ReadAllText throws when the file is missing.
        SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath()));
        camPos = data.camPos;
        currentAct = data.currentAct;
        pingerType = data.pingerType;
        cannonRepair = data.cannonRepair;
        Man_SpawnControl.instance.crewMember = data.crewMember;
        Camera.main.transform.position = camPos;
        // The follow offsets are rebuilt from the loaded position, so the camera stays there on
        // the next frame instead of going back to the old offset. For example, camPos (0, 5, -60)
        // with the player at (20, 0, 0) gives offsets (-20, 5, -60).
        FollowTarget_X_Y follow = Camera.main.GetComponent<FollowTarget_X_Y>();
        Vector3 distance = camPos - follow.TargetObj_Player.transform.position;
        follow.Follow_X_Distance = distance.x;
        follow.Follow_Y_Distance = distance.y;
        follow.Follow_Z_Distance = distance.z;
    }
    private void Awake()
    {
        // Awake runs before any Start, so other scripts can use instance in their Start.
        instance = this;
    }
    void Start()
    {
        canDropLoot = true;
        cannonRepair = false;
        crafting = false;
        gunType = 1;
        pingerType = 1;
        // Each object takes only the first branch it matches. When two objects match the same
        // branch, the one found later wins.
        GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
        for(int i = 0; i < objs.Length; i++)
        {
            if(objs[i].GetComponent<Bait>() != null)
            {
                bait = objs[i].gameObject;
            }
            else if(objs[i].tag == "light")
            {
                light = objs[i].gameObject;
            }
            else if(objs[i].GetComponent<cannon>() != null)
            {
                
                // A cannon component whose gunTypeName is "turret" counts as the upgradable gun;
                // any other becomes the repairable cannon.
                if(objs[i].GetComponent<cannon>().gunTypeName == "turret"){
                    gun = objs[i].gameObject;
                }else{
                    this.cannon = objs[i].gameObject;

                }
            }
            else if(objs[i].GetComponent<Pinger>() != null)
            {
                pinger = objs[i].gameObject;
            }
            else if(objs[i].GetComponent<CanvasRaycas>() != null)
            {
                canvas = objs[i].gameObject;
                // The crafting panel is the canvas itself, and it stays hidden until crafting mode
                // opens it.
                upgrades = canvas;
                upgrades.SetActive(false);
            }
        }
        dragging = false;
        // Start needs the cannon, light and canvas to have been found, or these lines throw. The
        // cannon stays off until CannonRepair and the light until LightRepair.
        cannon.GetComponent<cannon>().enabled = false;
        light.SetActive(false);
        upgrades.SetActive(false);
    }

    void Update()
    {
        // A timeScale of zero means paused, so all mouse input is ignored.
        if (Time.timeScale != 0)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition); //Raycast what mouse is pointing at


            // While thrown bait is followed, crafting is forced on and the panel is hidden.
            if (Camera.main.GetComponent<Camera_scroll>().followBait) //If loot bait is thrown then disable loot dropping
            {
                canDropLoot = false;
                upgrades.SetActive(false);
                crafting = true;
            }
            else if (!Camera.main.GetComponent<Camera_scroll>().followBait && !canDropLoot) //If camera is not following bait and Can't drop loot is still false
            {
                // Runs the same flips as a right click once the bait is no longer followed.
                // Because crafting was forced true, the flip closes crafting. These toggles only
                // stay in step while nothing else flips them.
                Camera.main.GetComponent<Camera_scroll>().dontFmove = !Camera.main.GetComponent<Camera_scroll>().dontFmove; //Camera can move freely
                crafting = !crafting;
                upgrades.SetActive(crafting);
                gun.GetComponent<cannon>().dragItem = !gun.GetComponent<cannon>().dragItem;
                cannon.GetComponent<cannon>().dragItem = !cannon.GetComponent<cannon>().dragItem;
                canDropLoot = true;
            }

            // A right click switches crafting mode: free camera movement, panel visibility and
            // both weapons' dragItem flip together. The click is ignored while dragging or while
            // the camera follows bait.
            if (Input.GetMouseButtonDown(1) && !dragging && !Camera.main.GetComponent<Camera_scroll>().followBait) //If the items are not being dragged
            {
                Camera.main.GetComponent<Camera_scroll>().dontFmove = !Camera.main.GetComponent<Camera_scroll>().dontFmove;
                crafting = !crafting;
                upgrades.SetActive(crafting);
                gun.GetComponent<cannon>().dragItem = !gun.GetComponent<cannon>().dragItem;
                cannon.GetComponent<cannon>().dragItem = !cannon.GetComponent<cannon>().dragItem;
            }

            if (dragging) //Drag items on the canvas
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); //Get the point at where mouse is on the screen
                // Solves origin.z + t * direction.z = 0. For example, origin z -60 and direction z
                // 0.5 give t = 120, a point on z = 0.
                var t = -ray.origin.z / ray.direction.z; //Get the coordinates of the point where the ray hit the z = 0 plane.
                drag.transform.position = ray.GetPoint(t); //Move the draggable item with the mouse on the canvas
            }

            // The left click only acts in crafting mode.
            if (Input.GetMouseButtonDown(0) && crafting) //Clicking on a collider with the mouse
            {
                layerMask = 1 << 10; //Masking for raycast to ignore layer 10 items
                layerMask = ~layerMask; //Invert mask

                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) //Check if ray is capable of hitting anything
                {
                    if (hit.collider.tag == "bait" && !dragging && crafting) //If player clicks on bait while in the crafting menu
                    {
                        // Clicking bait in crafting mode makes its LureDropper drop it.
                        hit.collider.GetComponent<LureDropper>().dropBait();
                    }
                    if (hit.collider.tag == "loot" && !dragging) //If the hit associated with the ray is for an loot item
                    {
                        if (hit.collider.tag == "loot")
                        {
                            drag = hit.collider.gameObject; //Drag items to their location
                            dist = Vector3.Distance(drag.transform.position, Camera.main.transform.position);
                            // From the next frame the dragged loot follows the mouse.
                            dragging = true;
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0) && dragging) //Once user let go of the left click and the item is being dragged
            {
                if (canvas.gameObject != null)
                {
                    if (canvas.GetComponent<CanvasRaycas>().UIObject != null)
                    {
                        if (drag.gameObject != null)
                        {
                            drag.gameObject.name.Contains(canvas.GetComponent<CanvasRaycas>().UIObject.name);
                        }
                    }
                }
                drag = null;
                layerMask = 1 << 11; //Mask the layer of the item being dragged from the raycast so that raycast can hit the item underneath
                layerMask = ~layerMask; //Invert mask
                dragging = false;
            }
        }
    }
    //Repairs
    public void UpgradeWeapon(string UIObject, GameObject canvasObject)
    {
        // Nothing happens unless both arguments are set and the Blueprint allows the upgrade. Each
        // branch that runs ends the same way: button white, loot reset, canUpgrade false, so the
        // Blueprint must be filled again.
        if (UIObject != null)
        {
            if (canvasObject != null)
            {
                if (canvasObject.GetComponent<Blueprint>() != null)
                {
                    if (canvasObject.GetComponent<Blueprint>().canUpgrade)
                    {
                        // gunType runs from 1 to 3 and picks child gunType - 1. For example, at 1
                        // it hides child 0, becomes 2, shows child 1 and plays the level-2 line.
                        // At 3 no branch matches, so canUpgrade stays true.
                        if (UIObject == "TurretUpgrade" && gunType < 3)
                        {
                            gun.transform.GetChild(gunType - 1).gameObject.SetActive(false);
                            gunType++;
                            gun.transform.GetChild(gunType - 1).gameObject.SetActive(true);
                            if (gunType == 2) CaptainDialog.instance.GunLv2();
                            else CaptainDialog.instance.GunLv3();
                            canvasObject.GetComponent<Blueprint>().repairButton.color = Color.white;
                            canvasObject.GetComponent<Blueprint>().resetLoot();
                            canvasObject.GetComponent<Blueprint>().canUpgrade = false;


                        }
                        else if (UIObject == "LightRepair")
                        {
                            light.SetActive(true);

                            canvasObject.GetComponent<Blueprint>().repairButton.color = Color.white;
                            canvasObject.GetComponent<Blueprint>().resetLoot();
                            canvasObject.GetComponent<Blueprint>().canUpgrade = false;

                        }
                        else if (UIObject == "CannonRepair")
                        {
                            Debug.Log("Cannon repaired");
                            cannon.GetComponent<cannon>().enabled = true;
                            cannonRepair = true;
                            CaptainDialog.instance.CannonFix();

                            canvasObject.GetComponent<Blueprint>().repairButton.color = Color.white;
                            canvasObject.GetComponent<Blueprint>().resetLoot();
                            canvasObject.GetComponent<Blueprint>().canUpgrade = false;

                        }
                        else if (UIObject == "EngineRepair")
                        {
                            Debug.Log("Engine repaired");
                            // Clears every constraint on the boat's Rigidbody and pushes it once
                            // along +x.
                            bigBOAT.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                            bigBOAT.GetComponent<Rigidbody>().AddForce(Vector3.right * 20000000);
                            
                            canvasObject.GetComponent<Blueprint>().repairButton.color = Color.white;
                            canvasObject.GetComponent<Blueprint>().resetLoot();
                            canvasObject.GetComponent<Blueprint>().canUpgrade = false;

                        }
                        else if (UIObject == "PingerUpgrade" && pingerType < 3)
                        {
                            Debug.Log("Pinger repaired");
                            // Same child swap as the turret. pingerType is also saved, so a loaded
                            // game keeps its level.
                            pinger.transform.GetChild(pingerType - 1).gameObject.SetActive(false);
                            pingerType++;
                            pinger.transform.GetChild(pingerType - 1).gameObject.SetActive(true);
                            if (pingerType == 2) CaptainDialog.instance.FADLv2();
                            else CaptainDialog.instance.FADLv3();

                            canvasObject.GetComponent<Blueprint>().repairButton.color = Color.white;
                            canvasObject.GetComponent<Blueprint>().resetLoot();
                            canvasObject.GetComponent<Blueprint>().canUpgrade = false;

                        }
                    }
                }
            }
        }
    }
}
