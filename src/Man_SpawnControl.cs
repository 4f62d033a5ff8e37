/*
 * Deploys and recalls crew through a state machine that Update steps once per frame. State 0 waits
 * for a free route slot or a click on a deployed sailor. State 1 waits for a click on the spawn
 * marker, 2 shows the book, 3 lights the free route end markers and 4 takes the chosen end point.
 * State 5 spawns the chosen sailor and walks it out along a cubic Bezier, and 6 waits to confirm
 * or cancel a recall. The slot flags in awailability and the records in crewMember are shared with
 * Crew, which frees them on death, and with WalkBackToShip, which frees them when a recalled
 * sailor arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using FMODUnity;
using FMOD.Studio;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Video;

using TMPro;

public class Man_SpawnControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Crew and the static helpers below reach the controller through it.
    /// </summary>
    public static Man_SpawnControl instance;
    /// <summary>
    /// Walk speed in distance per second along the curve. Both walk coroutines raise it early on a
    /// route (up to about 7) and lower it near the end (clamped at 0.2), and the value carries into
    /// the next walk.
    /// </summary>
    public float speedModifier = 0.7f;
    public float accelerationSpeed = 4.0f;
    /// <summary>
    /// Parallel to crewMember: the sailor spawned from record rand gets dialog[rand].
    /// </summary>
    public CrewVoiceLines[] dialog;
    public List<CrewMember_variable> crewMember = new List<CrewMember_variable>();
    public List<Crew> activeCrew = new List<Crew>();
    public GameObject sailor_Normal;
    public GameObject sailor_Glow;
    public GameObject youcanSpawn;
    public GameObject spawnerBook;
    public Crew selectedCrewMember;
    public int selected;
    /// <summary>
    /// Stays -1 until a sailor is chosen from the book or by clicking. State 5 uses it as the
    /// crewMember index.
    /// </summary>
    public int selectedCrew = -1;
    public List<GameObject> walkRoutes = new List<GameObject>();
    /// <summary>
    /// One flag per walk route, true while that slot is free. It is filled in the same order as
    /// walkRoutes, and walRoutesEndPoint follows that order when each route has one EndPoint child,
    /// so a single index addresses all three.
    /// </summary>
    public List<bool> awailability = new List<bool>();
    public List<GameObject> walRoutesEndPoint = new List<GameObject>();
    /// <summary>
    /// False while WalkByRoute runs, so state 5 spawns only one sailor per walk.
    /// </summary>
    public bool canWalk = true;
    GameObject MasterSailor;

    IEnumerator coroutine;
    /// <summary>
    /// cancelOrder is false while WalkBackToShip runs, which blocks the right-click cancel in state
    /// 6.
    /// </summary>
    bool saaJatkaa, cancelOrder;

    public int state;

    /// <summary>
    /// The number of trailing slots that states 0 and 3 ignore: 1 normally and 0 while cannonRepair
    /// is set, so the last route is offered only then.
    /// </summary>
    int minusCount = 1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        cancelOrder = true;

        // Each dialog asset names a text resource. The file is split into sections: a line
        // containing # starts one, its key is that line minus the first character, and the section
        // runs until a line containing #END.
        for (int i = 0; i < dialog.Length; i++)
        {
            dialog[i].InitDic();
            TextAsset voiceFile = Resources.Load<TextAsset>(dialog[i].voiceLines);
            string text = Encoding.UTF8.GetString(voiceFile.bytes);
            string[] lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // The lists are cleared before parsing so that lines from an earlier load are not
            // kept.
            dialog[i].ACT1.Clear();
            dialog[i].ACT2.Clear();
            dialog[i].ACT3.Clear();
            dialog[i].ACT4.Clear();
            dialog[i].GUN.Clear();
            dialog[i].IDLE.Clear();
            dialog[i].TAKEORDER.Clear();
            dialog[i].DEATH.Clear();

            for (int j = 0; j < lines.Length; j++)
            {
                // Body lines are appended to the dicci list for the key, and keys missing from
                // dicci are read but dropped. For example, the lines "#GUN", "Fire!" and "#END"
                // add "Fire!" under "GUN". The outer loop still visits the body lines afterwards,
                // so a body line containing # is read as another header.
                if (lines[j].Contains("#") && !lines[j].Contains("#END"))
                {
                    string key = lines[j].Substring(1);
                    for (int k = j + 1; k < lines.Length; k++)
                    {
                        if (lines[k].Contains("#END"))
                        {
                            break;
                        }

                        List<string> lineList;
                        if (dialog[i].dicci.TryGetValue(key, out lineList))
                        {
                            lineList.Add(lines[k]);
                        }
                    }
                }
            }
        }

        // Routes are built only when none were assigned in the Inspector. Each child of the
        // WalkRoutes child then becomes a route whose slot starts free.
        if(walkRoutes.Count < 1)
        {
            if (transform.Find("WalkRoutes").gameObject)
            {
                foreach (Transform i in transform.Find("WalkRoutes"))
                {
                    walkRoutes.Add(i.gameObject);
                    awailability.Add(true);
                }
            }

            GameObject masterSailorSpawns = new GameObject();
            masterSailorSpawns.name = "MasterSailorPoints";
            masterSailorSpawns.transform.SetParent(gameObject.transform);


            foreach (GameObject i in walkRoutes)
            {
                foreach (Transform a in i.gameObject.transform)
                {
                    if (a.name == "EndPoint")
                    {
                        // Creates one glowing marker per route end, placed at the EndPoint and
                        // hidden until state 3 shows the free ones.
                        GameObject newRouteEnd = Instantiate(sailor_Glow, a.position, sailor_Normal.transform.rotation, masterSailorSpawns.transform);
                        walRoutesEndPoint.Add(newRouteEnd);
                        newRouteEnd.SetActive(false);
                    }
                }
            }


            // Empty parent for spawned sailors. State 5 finds it again by the name MasterSailor.
            GameObject master = new GameObject();
            master.name = "MasterSailor";
            master.transform.SetParent(gameObject.transform);

            MasterSailor = master;

            youcanSpawn.SetActive(false);
        }
    }

    void Update()
    {
        // Nothing advances while the main menu is up, while timeScale is 0 or during a cutscene.
        if (GamDataCollector.MainMenuActive() || Time.timeScale == 0 || GamDataCollector.instance.cutSceneIsPlaying) return;
        if (GamDataCollector.instance.cannonRepair == true) minusCount = 0;
        else if (GamDataCollector.instance.cannonRepair == false) minusCount = 1;

        // The game is lost once no crewMember record is alive, which is true at once for an empty
        // list.
        if (isEveryoneDed() == true)
        {
            GamDataCollector.instance.LoseGame();
        }

        if (state == 0)
        {
            // Any free slot turns the marker green and moves to state 1. A left click seen while
            // checking a taken slot instead sphere-casts for a deployed sailor outside slot 1 and
            // starts recall selection in state 6. Slots from Count - minusCount up are skipped.
            for (int k = 0; k < awailability.Count - minusCount; k++)
            {
                if (awailability[k] == true)
                {
                    youcanSpawn.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.green);
                    state = 1;
                    youcanSpawn.SetActive(true);
                }
                else if(Input.GetMouseButtonDown(0))
                {
                    foreach (var hit in Physics.SphereCastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1.0f, 100))
                    {
                        var ukko = hit.collider.GetComponent<Crew>();

                        // Sailors in slot 1 cannot be picked for recall here.
                        if (ukko != null && ukko.spotti != 1) 
                        {
                            youcanSpawn.SetActive(true);
                            selectedCrew = ukko.crewIndex;

                            selectedCrewMember = hit.collider.GetComponent<Crew>();
                            // Only the first word of the sailor's name goes to the captain's order
                            // dialog.
                            CaptainDialog.instance.OrderName(selectedCrewMember.name.Split(' ')[0]);

                            state = 6;
                            return;
                        }
                    }
                }
            }
            return;
        }
        if (state == 1)
        {
            // Clicking the marker opens the book (state 2). The sailor check runs afterwards, so a
            // click whose sphere cast also hits a deployed sailor outside slot 1 ends in state 6.
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    Transform objectHit = hit.collider.transform;

                    if (objectHit == youcanSpawn.transform)
                    {
                        state = 2;
                        objectHit.gameObject.SetActive(false);
                    }
                }

                foreach (var hit1 in Physics.SphereCastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1.0f, 100))
                {
                    var ukko = hit1.collider.GetComponent<Crew>();

                    if (ukko != null && ukko.spotti != 1)
                    {
                        selectedCrew = ukko.crewIndex;

                        selectedCrewMember = hit1.collider.GetComponent<Crew>();
                        CaptainDialog.instance.OrderName(selectedCrewMember.name.Split(' ')[0]);

                        state = 6;
                    }
                }
            }
        }
        else if (state == 2)
        {
            spawnerBook.SetActive(true); 
            return;
        }
        else if(state == 3)
        {
            // Shows the end marker of each free slot and hides the others. Markers at index Count
            // - minusCount and above keep their current visibility.
            for (int j = 0; j < awailability.Count - minusCount; j++)
            {
                if (awailability[j] == true)
                {
                    walRoutesEndPoint[j].SetActive(true);
                }
                else
                {
                    walRoutesEndPoint[j].SetActive(false);
                }
            }
            state = 4;
        }
        else if(state == 4)
        {
            if (Input.GetMouseButtonDown(0))
            {

                RaycastHit hit;
                // A click that hits nothing, or hits something other than an end marker, leaves
                // the controller waiting in state 4.
                if (!Physics.Raycast(GameObject.FindWithTag("MainCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit)) return;
                
                Transform objectHit = hit.collider.transform;

                for (int i = 0; i < walRoutesEndPoint.Count; i++)
                {
                    if (objectHit == walRoutesEndPoint[i].transform)
                    {
                        // Claims the slot at once so no other spawn can take it, then hides all
                        // markers and opens the crafting menu while state 5 spawns the sailor.
                        selected = i;

                        CaptainDialog.instance.OrderTo(selected);
                        awailability[i] = false;

                        for (int j = 0; j < walRoutesEndPoint.Count; j++)
                        {
                            walRoutesEndPoint[j].SetActive(false);
                        }


                        state = 5;

                        BookGenerator.instance?.craftingMenu?.SetActive(true);
                        return;

                    }
                }
                return;
            }
        }
        else if (state == 5) //Ota rivistä ja määritä reitti
        {
            if (canWalk)
            {
                Transform master = gameObject.transform.Find("MasterSailor");
                Transform startPoint = walkRoutes[selected].transform.Find("StartPoint");
                GameObject newSailor = Instantiate(sailor_Normal, startPoint.position, sailor_Normal.transform.rotation, master.transform);

                // The random pick is replaced by selectedCrew, so every pass checks the same
                // record. The Crew setup runs only if that record is alive and not in use.
                for (int i = 0; i < crewMember.Count; i++)
                {
                    int rand = UnityEngine.Random.Range(0, crewMember.Count);
                    rand = selectedCrew;

                    if (crewMember[rand].alive == true && crewMember[rand].inUse == false)
                    {
                        newSailor.name = crewMember[rand].name;
                        crewMember[rand].inUse = true;

                        newSailor.GetComponentInChildren<TextMeshPro>().text = crewMember[rand].name;
                        // The Crew component is added at runtime. spotti stores the slot claimed
                        // in state 4, which Crew and WalkBackToShip later free.
                        newSailor.AddComponent<Crew>();
                        newSailor.GetComponent<Crew>().alive = true;
                        newSailor.GetComponent<Crew>().crewIndex = rand;
                        newSailor.GetComponent<Crew>().inUse = true;
                        newSailor.GetComponent<Crew>().name = crewMember[rand].name;
                        newSailor.GetComponent<Crew>().spotti = selected;
                        newSailor.GetComponent<Crew>().dialog = dialog[rand];
                        break;
                    }
                }

                // canWalk stays false until the walk ends, so the following frames in state 5
                // spawn nothing.
                canWalk = false;
                newSailor.transform.GetChild(2).gameObject.SetActive(false);


                newSailor.GetComponent<Animator>().SetBool("IsRunning", true);
                StartCoroutine(WalkByRoute(selected, newSailor));
            }
        }
        else if (state == 6)
        {
            // A red marker means recall. A right click cancels unless a return walk is running,
            // and a left click on the marker sends the selected sailor back along its own route.
            youcanSpawn.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.red);

            if(Input.GetMouseButtonDown(1) && cancelOrder == true)
            {
                youcanSpawn.SetActive(false);
                CaptainDialog.instance.CancelOrder();
                state = 0;
            }

            RaycastHit hit;
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Transform objectHit = hit.collider.transform;

                if (objectHit == youcanSpawn.transform)
                {
                    if (selectedCrewMember != null)
                    {
                        // WalkBackToShip frees the sailor's slot and record and destroys the
                        // object when it arrives.
                        selectedCrewMember.transform.GetChild(2).gameObject.SetActive(false);
                        selectedCrewMember.transform.GetComponent<BoxCollider>().enabled = true;
                        selectedCrewMember.GetComponent<Animator>().SetBool("IsInteracting", false);
                        selectedCrewMember.GetComponent<Animator>().SetBool("IsRunning", true);
                        StartCoroutine(WalkBackToShip(selectedCrewMember.spotti, selectedCrewMember.gameObject));
                    }

                    CaptainDialog.instance.OrderTo(3);
                    CaptainDialog.instance.crewMember = selectedCrewMember.gameObject;
                    objectHit.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves a spawned sailor from control point 0 to point 3 of its route, rereading the four
    /// route children each frame so it follows a moving route. tParam grows by deltaTime *
    /// speedModifier / length: with length 20 and speedModifier 2, one frame at 60 fps adds about
    /// 0.0017.
    /// </summary>
    IEnumerator WalkByRoute(int selected, GameObject ukko)
    {
        // For every slot except 1, the captain's dialog is pointed at this sailor. Slot 1 arrivals
        // get ActDialogs at the end instead.
        if(selected != 1)
        {
            CaptainDialog.instance.crewMember = ukko;
        }

        ukko.transform.GetChild(4).gameObject.SetActive(false);

        float tParam = 0;
        Vector3 p0 = walkRoutes[selected].transform.GetChild(0).position;
        Vector3 p1 = walkRoutes[selected].transform.GetChild(1).position;
        Vector3 p2 = walkRoutes[selected].transform.GetChild(2).position;
        Vector3 p3 = walkRoutes[selected].transform.GetChild(3).position;
        GenericTools.Bezier bezier = GenericTools.BezierFromRoute(walkRoutes[selected].transform);
        GenericTools.CalculateBezierLength(ref bezier);
        var length = bezier.length;
        while (tParam < 1)
        {
            tParam += Time.deltaTime * speedModifier / length;

            p0 = walkRoutes[selected].transform.GetChild(0).position;
            p1 = walkRoutes[selected].transform.GetChild(1).position;
            p2 = walkRoutes[selected].transform.GetChild(2).position;
            p3 = walkRoutes[selected].transform.GetChild(3).position;

            // Bernstein form of the cubic Bezier: at tParam 0.5 the four weights are 0.125, 0.375,
            // 0.375 and 0.125.
            var nextPos = Mathf.Pow(1 - tParam, 3) * p0 + 3 * Mathf.Pow(1 - tParam, 2) * tParam * p1 + 3 * (1 - tParam) * Mathf.Pow(tParam, 2) * p2 + Mathf.Pow(tParam, 3) * p3;
            if(ukko.transform != null)
            {
                // The last step, which passes 1, is not applied, so the sailor stays at its final
                // position before the end point.
                if(tParam < 1)
                {
                    ukko.transform.position = nextPos;
                    ukko.transform.LookAt(p3);
                }
            }

            // The first fifth of the route speeds up and scales the animation with tParam. The
            // last fifth slows down and, past 0.9, stops the run animation; slot 1 goes idle and
            // the other slots start interacting.
            if (tParam < 0.2 && speedModifier < 7f)
            {
                speedModifier += accelerationSpeed * Time.deltaTime;
                ukko.GetComponent<Animator>().speed = tParam * 5f;
            }
            else if (tParam > 0.8f && speedModifier > 0f)
            {
                speedModifier = Mathf.Clamp(speedModifier - accelerationSpeed * Time.deltaTime, 0.2f, 7f);
                ukko.GetComponent<Animator>().speed = tParam * 0.9f;
                if(tParam > 0.9)
                {
                    if(selected == 1)
                    {
                        ukko.GetComponent<Animator>().SetBool("IsRunning", false);
                        ukko.GetComponent<Animator>().SetBool("IsInteracting", false);
                    }
                    else
                    {
                        ukko.GetComponent<Animator>().SetBool("IsRunning", false);
                        ukko.GetComponent<Animator>().SetBool("IsInteracting", true);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }

        ukko.transform.GetChild(4).gameObject.SetActive(false);
        CrewDialogs.instance.canTalk = true;

        if(selected == 1)
        {
            CrewDialogs.instance.ActDialogs(ukko, ukko.GetComponent<Crew>());
        }

        // On arrival the sailor faces world +x and its collider becomes a trigger so fish can hit
        // it. The controller then returns to state 0 and allows spawning again.
        ukko.transform.rotation = Quaternion.LookRotation(Vector3.right);
        state = 0;
        ukko.GetComponent<BoxCollider>().enabled = true;
        ukko.GetComponent<BoxCollider>().isTrigger = true;
        canWalk = true;
    }

    /// <summary>
    /// Walks a recalled sailor along the same curve in reverse, from point 3 back to point 0. The
    /// speed ramp matches WalkByRoute.
    /// </summary>
    public IEnumerator WalkBackToShip(int selected, GameObject ukko)
    {
        cancelOrder = false;

        float tParam = 0;
        Vector3 p0 = walkRoutes[selected].transform.GetChild(0).position;
        Vector3 p1 = walkRoutes[selected].transform.GetChild(1).position;
        Vector3 p2 = walkRoutes[selected].transform.GetChild(2).position;
        Vector3 p3 = walkRoutes[selected].transform.GetChild(3).position;
        GenericTools.Bezier bezier = GenericTools.BezierFromRoute(walkRoutes[selected].transform);
        GenericTools.CalculateBezierLength(ref bezier);
        var length = bezier.length;
        while (tParam < 1)
        {
            ukko.transform.GetChild(4).gameObject.SetActive(false);
            tParam += Time.deltaTime * speedModifier / length;

            p0 = walkRoutes[selected].transform.GetChild(0).position;
            p1 = walkRoutes[selected].transform.GetChild(1).position;
            p2 = walkRoutes[selected].transform.GetChild(2).position;
            p3 = walkRoutes[selected].transform.GetChild(3).position;



            // With the control points reversed, tParam 0 starts at the route end.
            var nextPos = Mathf.Pow(1 - tParam, 3) * p3 + 3 * Mathf.Pow(1 - tParam, 2) * tParam * p2 + 3 * (1 - tParam) * Mathf.Pow(tParam, 2) * p1 + Mathf.Pow(tParam, 3) * p0;

            if (ukko.transform != null)
            {
                if (tParam < 1)
                {
                    ukko.transform.position = nextPos;
                    ukko.transform.LookAt(p0);
                }
            }

            if (tParam < 0.2 && speedModifier < 7f)
            {
                speedModifier += accelerationSpeed * Time.deltaTime;
                ukko.GetComponent<Animator>().speed = tParam * 5f;
            }
            else if (tParam > 0.8f && speedModifier > 0f)
            {
                speedModifier = Mathf.Clamp(speedModifier - accelerationSpeed * Time.deltaTime, 0.2f, 7f);
                ukko.GetComponent<Animator>().speed = tParam * 0.9f;
            }
            yield return new WaitForEndOfFrame();
        }

        Crew comp = ukko.GetComponent<Crew>();
        ukko.GetComponent<BoxCollider>().enabled = true;
        ukko.GetComponent<BoxCollider>().isTrigger = true;

        // Frees the record and the slot stored on the Crew, then destroys the sailor and refreshes
        // the book. For slot 1 the state is left unchanged and the record is marked questioned
        // instead.
        crewMember[comp.crewIndex].inUse = false;
        awailability[comp.spotti] = true;
        if (selected != 1) 
        {
            canWalk = true;
            state = 0;
        }
        else
        {
            crewMember[comp.crewIndex].isQuestioned = true;
        }
        cancelOrder = true;
        Destroy(comp.gameObject);

        BookGenerator.instance?.UpdateBook();
    }

    /// <summary>
    /// Returns true when no record is alive, including when crewMember is empty.
    /// </summary>
    private bool isEveryoneDed()
    {
        for (int i = 0; i < crewMember.Count; i++)
        {
            if(crewMember[i].alive == true)
            {
                return false;
            }
        }
        return true;
    }

    public int GetAliveCount()
    {
        int count = 0;
        foreach (var person in crewMember)
        {
            if (person.alive)
                count++;
        }
        return count;
    }

    public void GoBack()
    {
        state = 0;
    }

    /// <summary>
    /// Called from the book with a crewMember index. A negative index is ignored and the state
    /// stays at 2.
    /// </summary>
    public void SelectCrewFromBook(int index)
    {
        if (index >= 0)
        {
            selectedCrew = index;
            state = 3;
            spawnerBook.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true in states 2 to 4, while the book or the end-point choice is in progress. It
    /// returns false when no controller exists.
    /// </summary>
    public static bool HasControl()
    {
        if( instance != null)
        {
            switch (instance.state)
            {
                case 2:
                case 3:
                case 4:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears isQuestioned, which WalkBackToShip sets for sailors returning from slot 1.
    /// </summary>
    public static void ResetQuestioneds()
    {
        Man_SpawnControl crew = instance; 
        if (crew != null)
        {
            foreach (var character in crew.crewMember)
            {
                character.isQuestioned = false;
            }
        }
    }
}

/// <summary>
/// Serializable so the list appears in the Inspector. Crew.Update finds a record by matching name.
/// </summary>
[Serializable] public class CrewMember_variable
{
    public string name;
    public bool alive = true;
    public bool inUse;
    public bool isQuestioned;
}
