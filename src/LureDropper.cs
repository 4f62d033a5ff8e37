/*
 * A lure holder adds itself to a static list while enabled. It waits spawnTime seconds, plus any
 * time a fish is aggroed or the main menu is open, then slides toward its parent's second child
 * until a "lootCarry" trigger stops it. dropBait spawns a fresh lurePrefab at the spawn point,
 * hands this object to physics and the camera, and dropper finishes its setup 0.7 seconds later.
 * timer and dropLure together decide when canActivate is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Crest;

public class LureDropper : MonoBehaviour
{
    Rigidbody rb;
    /// <summary>
    /// Holds every enabled dropper; OnEnable and OnDisable keep it current.
    /// </summary>
    public static List<LureDropper> lureDroppers = new List<LureDropper>();
    public GameObject lurePrefab;
    public GameObject spawnPoint;
    public GameObject[] testRotate;
    bool dropLure;
    public Vector3[] rotatePoint;
    public float timer;
    public float spawnTime = 2f;
    private bool lureComing;
    public bool canActivate;
    Transform originalRotate;
    internal bool highlight = true, atDropPoint;

    void Start()
    {
        canActivate = false;

        timer = 0;
        dropLure = false;
        gameObject.tag = "bait";

        rb = GetComponent<Rigidbody>();
        rb.isKinematic = true;
        StartCoroutine(starter());
        // Reparents under the spawn point's parent so Update can read that parent's first two
        // children. The parent needs at least two children, and testRotate needs at least two
        // slots.
        transform.parent = spawnPoint.transform.parent;
        originalRotate = gameObject.transform;
        originalRotate.rotation = gameObject.transform.rotation;
    }
    void OnEnable()
    {
        lureDroppers.Add(this);
    }

    void OnDisable()
    {
        lureDroppers.Remove(this);
    }

    void Update()
    {
        if(transform.parent != null)
        {
            for (int i = 0; i < 2; i++)
            {
                testRotate[i] = transform.parent.GetChild(i).gameObject;
            }
        }

        // After a drop, timer climbs to 0.35 while canActivate stays false, and closer clears
        // dropLure 2 seconds later. timer then drains below 0 in about 0.35 seconds and
        // canActivate turns true. At start timer is 0, so canActivate turns true on the first
        // frame.
        if (dropLure && timer < .35f)
        {
            canActivate = false;
            timer += Time.deltaTime;
            StartCoroutine(closer());
        }
        else if (timer >= 0 && !dropLure)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                canActivate = true;
            }
            lureComing = false;
        }
        if (lureComing)
        {
            // Moves toward the second child's x and y at 2 units per second, keeping its own z,
            // while spinning 100 degrees per second around its local x axis.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(testRotate[1].transform.position.x, testRotate[1].transform.position.y, transform.position.z), 2f * Time.deltaTime);
            transform.Rotate(-Vector3.right * 100f * Time.deltaTime, Space.Self);
        }
    }
    public void dropBait()
    {
        highlight = false;
        cannon.blockedTime = Time.timeSinceLevelLoad;
        Instantiate(lurePrefab, spawnPoint.transform.position, spawnPoint.transform.rotation);
        // Once detached, Update stops refreshing testRotate, and the non-kinematic body takes the
        // push up and to the right.
        transform.parent = null;
        rb.isKinematic = false;
        dropLure = true;
        rb.angularDrag = 20f;
        rb.AddForce(Vector3.up * 10);
        rb.AddForce(Vector3.right * 150);
        gameObject.GetComponent<BoatProbes>().enabled = true;

        gameObject.tag = "Untagged";
        Debug.Log("Baited");
        StartCoroutine(dropper());
        Camera.main.GetComponent<Camera_scroll>().followBait = true;
        Camera.main.GetComponent<Camera_scroll>().followTarget = gameObject;
        
        AudioManager.instance?.PlayOneShot(this.gameObject, "event:/SFX/Weapons/LureBombDrop01");
        CaptainDialog.instance.LureDrop();
    }

    IEnumerator dropper()
    {

        yield return new WaitForSeconds(.7f);
                rb.constraints = RigidbodyConstraints.FreezePositionX;
                gameObject.tag = "Untagged";
                rb.mass = 100;
                gameObject.GetComponent<Light>().enabled = true;
                gameObject.GetComponent<Bait>().enabled = true;
                rb.drag = .05f;
    }

    IEnumerator starter()
    {
        yield return new WaitForSeconds(spawnTime);

        while (Fish.AnyFishAggroed() || GamDataCollector.MainMenuActive())
        {
            yield return new WaitForSeconds(.5f);
        }
        lureComing = true;
    }

    IEnumerator closer()
    {
        yield return new WaitForSeconds(2f);
        dropLure = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "lootCarry")
        {
            lureComing = false;
            atDropPoint = true;
        }
    }
}
