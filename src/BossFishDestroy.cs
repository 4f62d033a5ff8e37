/*
 * Breaks a boss apart in three sections, head, body and tail. Each section holds groups of
 * GameObjects that stand for successive damage stages of one piece. Each hit method advances a
 * random number of stages, picking a random remaining group at every step, and drops a group once
 * its last stage is shown. When a hit finds its section's lists empty, it flags the section
 * destroyed and turns off that section's child collider. Update watches the three flags and, once
 * all are set, reports the kill to CaptainDialog and deals 1000 through droploot, a single time.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossFishDestroy : MonoBehaviour
{
    [Header("Boss Head Parts")]
    private List<GameObject[]> bossHeadParts = new List<GameObject[]>();
    private List<int> bossHeadInt = new List<int>();

    public GameObject[] bossHead;
    public GameObject[] bossJaw;
    [Range(0, 14)]
    public int bossHeadMinDestroy;
    [Range(0, 14)]
    public int bossHeadMaxDestroy;
    private int bHead = 0;
    private int bJaw = 0;
    private bool headDestroyed;

    [Header("Boss Body Parts")]
    private List<GameObject[]> bossBodyParts = new List<GameObject[]>();
    private List<int> bossBodyInt = new List<int>();

    public GameObject[] bossBody;
    public GameObject[] bossPipes;
    public GameObject[] bossRoller;
    public GameObject[] bossWheel;
    [Range(0, 20)]
    public int bossBodyMinDestroy;
    [Range(0, 20)]
    public int bossBodyMaxDestroy;
    private int bBody;
    private int bPipes;
    private int bRoller;
    private int bWheel;
    private bool bodyDestroyed;

    [Header("Boss Tail Parts")]
    private List<GameObject[]> bossTailParts = new List<GameObject[]>();
    private List<int> bossTailInt = new List<int>();

    public GameObject[] bossTail;
    public GameObject[] bossFinn;
    [Range(0, 14)]
    public int bossTailMinDestroy;
    [Range(0, 14)]
    public int bossTailMaxDestroy;
    private int bTail;
    private int bFinn;
    private bool tailDestroyed;

    int rnd;
    int rndLoop;
    bool isDead;



    void Start()
    {
        headDestroyed = false;
        bodyDestroyed = false;
        tailDestroyed = false;
        isDead = false;
        bossHeadParts.Add(bossHead);
        bossHeadParts.Add(bossJaw);

        // The int fields are copied into the list by value, so the fields stay unchanged and only
        // the list entries advance.
        bossHeadInt.Add(bHead);
        bossHeadInt.Add(bJaw);

        bossBodyParts.Add(bossBody);
        bossBodyParts.Add(bossPipes);
        bossBodyParts.Add(bossRoller);
        bossBodyParts.Add(bossWheel);

        bossBodyInt.Add(bBody);
        bossBodyInt.Add(bPipes);
        bossBodyInt.Add(bRoller);
        bossBodyInt.Add(bWheel);

        bossTailParts.Add(bossTail);
        bossTailParts.Add(bossFinn);

        bossTailInt.Add(bTail);
        bossTailInt.Add(bFinn);
    }

    // Update is called once per frame


    void Update()
    {
        // isDead limits KillBoss and hitTheFish to one call.
        if (headDestroyed && bodyDestroyed && tailDestroyed && !isDead)
        {
            CaptainDialog.instance.KillBoss();
            gameObject.GetComponent<droploot>().hitTheFish(1000);
            isDead = true;
        }
    }
    public void hitHead()
    {
        Debug.Log("Hit boss head");
        // Random.Range with int bounds excludes the maximum. Example: with min 2 and max 5, a hit
        // advances 2, 3 or 4 stages.
        rndLoop = Random.Range(bossHeadMinDestroy, bossHeadMaxDestroy);
        for (int i = 0; i < rndLoop; i++)
        {
            if (bossHeadInt.Count > 0 && (bossHeadParts.Count > 0))
            {

                rnd = Random.Range(0, bossHeadParts.Count);

                // One step hides the group's current stage and shows the next one.
                if (bossHeadInt[rnd] < bossHeadParts[rnd].Length - 1)
                {
                    bossHeadParts[rnd][bossHeadInt[rnd]].SetActive(false);
                    bossHeadInt[rnd] += 1;
                    bossHeadParts[rnd][bossHeadInt[rnd]].SetActive(true);

                    // A group is finished when its index reaches the last element. Example: a
                    // group of 4 objects moves 0→1→2→3 in three steps, keeps stage 3 visible and
                    // is removed.
                    if (bossHeadInt[rnd] > bossHeadParts[rnd].Length - 2)
                    {
                        bossHeadParts.RemoveAt(rnd);
                        bossHeadInt.RemoveAt(rnd);
                    }
                }
            }
            else
            {
                // The section is flagged only when a step finds no groups left. If a hit's step
                // budget runs out right after the last group is removed, the flag waits for the
                // next hit.
                headDestroyed = true;
                Debug.Log("ALL DESTROYED");
                // The head uses child 1, the body child 0 and the tail child 2.
                gameObject.transform.GetChild(1).gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
            }
        }
    }



    /// <summary>
    /// Works like hitHead, but over the four body groups.
    /// </summary>
    public void hitBody()
    {
        Debug.Log("Hit boss body");
        rndLoop = Random.Range(bossBodyMinDestroy, bossBodyMaxDestroy);
        for (int i = 0; i < rndLoop; i++)
        {
            if (bossBodyInt.Count > 0 && (bossBodyParts.Count > 0))
            {

                rnd = Random.Range(0, bossBodyParts.Count);

                if (bossBodyInt[rnd] < bossBodyParts[rnd].Length - 1)
                {
                    bossBodyParts[rnd][bossBodyInt[rnd]].SetActive(false);
                    bossBodyInt[rnd] += 1;
                    bossBodyParts[rnd][bossBodyInt[rnd]].SetActive(true);

                    if (bossBodyInt[rnd] > bossBodyParts[rnd].Length - 2)
                    {
                        bossBodyParts.RemoveAt(rnd);
                        bossBodyInt.RemoveAt(rnd);
                    }
                }
            }
            else
            {
                bodyDestroyed = true;
                Debug.Log("ALL DESTROYED");
                gameObject.transform.GetChild(0).gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Works like hitHead, but over the two tail groups.
    /// </summary>
    public void hitTail()
    {
        Debug.Log("Hit boss tail");
        rndLoop = Random.Range(bossTailMinDestroy, bossTailMaxDestroy);
        for (int i = 0; i < rndLoop; i++)
        {
            if (bossTailInt.Count > 0 && (bossTailParts.Count > 0))
            {

                rnd = Random.Range(0, bossTailParts.Count);

                if (bossTailInt[rnd] < bossTailParts[rnd].Length - 1)
                {
                    bossTailParts[rnd][bossTailInt[rnd]].SetActive(false);
                    bossTailInt[rnd] += 1;
                    bossTailParts[rnd][bossTailInt[rnd]].SetActive(true);

                    if (bossTailInt[rnd] > bossTailParts[rnd].Length - 2)
                    {
                        bossTailParts.RemoveAt(rnd);
                        bossTailInt.RemoveAt(rnd);
                    }
                }
            }
            else
            {
                tailDestroyed = true;
                Debug.Log("ALL DESTROYED");
                gameObject.transform.GetChild(2).gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
            }
        }
    }



}
