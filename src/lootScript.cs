/*
 * A dropped loot item removes itself after 7 seconds. It finds the canvas slot selected by
 * CanvasRaycas and the Blueprint above that slot. Each frame, a name containing loot1 to loot4
 * maps the item to slot index 0 to 3. If that slot has room, the item reserves it through onLine
 * and flies to the slot's world position at 50 units per second, then is handed to addLoot.
 * Otherwise it drops under physics. While in water it floats for sinkTime seconds and then sinks.
 */
using UnityEngine;
using Crest;

public class lootScript : MonoBehaviour
{
    Rigidbody rb;
    public float floating;
    public float sinkTime = 5f;
    public GameObject canvasTarget;
    private Blueprint bluePrint;
    private bool isGoing;
    private bool cantLoot;
    private Vector3 zPosition;
    private Vector3 worldPos;
    void Start()
    {
        Destroy(gameObject, 7);
        cantLoot = false;
        isGoing = false;
        // Scans every object for a CanvasRaycas. If several have one, the last one found sets
        // canvasTarget and bluePrint; the Blueprint sits on the selected object's parent.
        GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].GetComponent<CanvasRaycas>() != null)
            {
                canvasTarget = objs[i].GetComponent<CanvasRaycas>().selected;
                bluePrint = objs[i].GetComponent<CanvasRaycas>().selected.transform.parent.GetComponent<Blueprint>();
            }
        }
        rb = GetComponent<Rigidbody>();
        zPosition = new Vector3(0, 0, transform.position.z); //Get the zPosition of the canvas to help move items on screen
    }

    void Update()
    {
        if (canvasTarget != null)
        {
            Vector3 targ = canvasTarget.transform.position + new Vector3(0, 0, 20f);
            // The target's position is read as a screen point with z 20, so the world point lies
            // 20 units in front of the camera.
            worldPos = Camera.main.ScreenToWorldPoint(targ); //Convert the position on screen to world position

            #region Angler DMG
            if (gameObject.name.Contains("loot1"))
            {
                // A slot is reserved only if loots plus onTheWay at that index is under maxLoots.
                // With 2 held, 1 on the way and a max of 3, the test 3 < 3 fails, so the else
                // branch sets cantLoot and the item falls under physics. cantLoot then blocks this
                // check, so the choice is made once, on the first frame that has a target.
                if (!cantLoot && !isGoing && (bluePrint.loots[0] + bluePrint.onTheWay[0]) < bluePrint.maxLoots[0])
                {
                    bluePrint.onLine(gameObject.name);
                    isGoing = true;
                }
                if (isGoing)
                {
                    transform.position = Vector3.MoveTowards(transform.position, worldPos, 50 * Time.deltaTime);
                }

                else
                {
                    cantLoot = true;
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
            #endregion

            #region Angler Untargetable
            else if (gameObject.name.Contains("loot2"))
            {
                if (!cantLoot && !isGoing && (bluePrint.loots[1] + bluePrint.onTheWay[1]) < bluePrint.maxLoots[1])
                {
                    bluePrint.onLine(gameObject.name);
                    isGoing = true;
                }
                if (isGoing) 
                { 
                    transform.position = Vector3.MoveTowards(transform.position, worldPos, 50 * Time.deltaTime);
                }

                else
                {
                    cantLoot = true;
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
            #endregion

            #region Angler Faster
            else if (gameObject.name.Contains("loot3"))
            {
                if (!cantLoot && !isGoing && (bluePrint.loots[2] + bluePrint.onTheWay[2]) < bluePrint.maxLoots[2])
                {
                    bluePrint.onLine(gameObject.name);
                    isGoing = true;
                }
                if (isGoing)
                {
                    transform.position = Vector3.MoveTowards(transform.position, worldPos, 50 * Time.deltaTime);
                }
                else
                {
                    cantLoot = true;
                    gameObject.GetComponent<Rigidbody>().isKinematic = false;
                }
            }
            #endregion
            
            #region Reusable
            else if (gameObject.name.Contains("loot4"))
            {
                // The fourth slot is used only when the Blueprint has more than three entries.
                // Otherwise neither branch runs and the item is left as it is.
                if (bluePrint.loots.Length > 3)
                {
                    if (!cantLoot && !isGoing && (bluePrint.loots[3] + bluePrint.onTheWay[3]) < bluePrint.maxLoots[3])
                    {
                        bluePrint.onLine(gameObject.name);
                        isGoing = true;
                    }
                    if (isGoing)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, worldPos, 50 * Time.deltaTime);
                    }
                    else
                    {
                        cantLoot = true;
                        gameObject.GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
            }
            #endregion
            // A reserved item within 1 unit of the target is passed to addLoot on every frame it
            // stays that close.
            if (Vector3.Distance(transform.position, worldPos) < 1 && isGoing)
            {
                bluePrint.addLoot(gameObject.name, gameObject);
            }
        }
    }
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "water")
        {
            // floating adds up all time spent in water and is never reset. With sinkTime 5, the
            // item floats with no drag for 5 seconds, then sinks against drag 10 under a small
            // downward force.
            floating += Time.deltaTime;
            if (floating < sinkTime)
            {
                rb.drag = 0;
            }
            else if (floating >= sinkTime)
            {
                rb.AddForce(Vector3.down * 1);
                rb.drag = 10;
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "water")
        {
            // Leaving the water clears drag, so the item falls freely until it touches water
            // again.
            rb.drag = 0;
        }
    }
}
