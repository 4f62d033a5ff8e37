/*
 * Sinks a lure, pulls nearby unclaimed fish into one shared group, and starts the end of the lure
 * once it gets deep. Each enabled Bait is kept in a static list. Every frame Update wobbles any
 * BoatProbes force points, rescans for fish on a timer, and moves the lure down with gravity, with
 * a speed cap once it is below y 0. Past y -100 it invokes triggerBossEvent once and calls
 * EndBait, which only sets an Animator trigger. destroyBait frees the camera, makes one last scan
 * with no cap, switches the group to Group state, plays sounds and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Crest;

public class Bait : MonoBehaviour
{
    /// <summary>
    /// Holds every enabled bait; BaitControl walks this list to end all lures at once.
    /// </summary>
    public static List<Bait> baits = new List<Bait>();

    public float range = 5;
    public float checkInterval = 1;
    /// <summary>
    /// Starts far in the past so the first Update scans at once, e.g. Time.time 0 &gt; -99 + 1.
    /// </summary>
    float lastCheck = -99;

    public float fallAccel = 10;
    public float floatSpeed = 3;

    public GameObject particleEffect;

    public Valnolio.GameEvent triggerBossEvent;

    private bool triggered = false;
    /// <summary>
    /// A new group is made on each OnEnable, so a re-enabled bait starts with no fish.
    /// </summary>
    FishGroup baited;
    Vector3 velocity;
    float timer = 0;

    void OnEnable()
    {
        baited = new FishGroup();
        baited.bait = this;
        baits.Add(this);
    }

    void OnDisable()
    {
        baits.Remove(this);
    }

    void Update()
    {
        // About once a second, each force point gets a random offset within a unit sphere, which
        // makes the floating lure wobble.
        if(gameObject.GetComponent<BoatProbes>() != null)
        {
            BoatProbes probes = gameObject.GetComponent<BoatProbes>();
            timer += Time.deltaTime;
            if (timer > 1)
            {
                foreach (FloaterForcePoints point in probes._forcePoints)
                {
                    point._offsetPosition = Random.insideUnitSphere * 1f;
                }
                timer = 0;
            }
        }

        // With checkInterval 1 and lastCheck 2.0, the next scan runs once Time.time passes 3.0.
        if (Time.time > lastCheck + checkInterval)
            CheckForFishes(GameMaster.instance.maxBaited);

        // Gravity keeps adding up, but below y 0 vertical speed is held to plus or minus
        // floatSpeed; with fallAccel 10 and floatSpeed 3 the lure sinks at no more than 3 units
        // per second.
        velocity += Vector3.down * fallAccel * Time.deltaTime;
        if (transform.position.y < 0)
            velocity.y = Mathf.Clamp(velocity.y, -floatSpeed, floatSpeed);

        transform.position += velocity * Time.deltaTime;

        if (transform.position.y < -100)
        {
            // The flag makes the event fire only once; if triggerBossEvent is null, nothing here
            // calls EndBait.
            if (!triggered && triggerBossEvent != null)
            {
                triggerBossEvent.Invoke();
                triggered = true;
                EndBait();
            }
        }
    }

    /// <summary>
    /// The large default means no practical limit on how many fish join.
    /// </summary>
    void CheckForFishes(int maxBaited = 9999999)
    {
        lastCheck = Time.time;
        foreach (var f in Fish.allFish)
        {
            // Distance is measured with Vector2, so only x and y count and z is ignored; a fish
            // joins only if it has no group yet and the cap isn't reached.
            if (Vector2.Distance(f.transform.position, transform.position) < range && !baited.fishes.Contains(f) && f.group == null && baited.fishes.Count < maxBaited)
            {
                // Needs child 0 to have a Renderer with at least two materials; the array is
                // assigned back after the second material's emission is set.
                Material[] mats = f.transform.GetChild(0).GetComponent<Renderer>().materials;
                // The red and yellow sum is doubled, giving an orange emission brighter than 1.
                mats[1].SetColor("_EmissionColor", (Color.yellow + Color.red) * 2);
                f.transform.GetChild(0).GetComponent<Renderer>().materials = mats;
                baited.fishes.Add(f);
                f.group = baited;
            }
        }
    }

    void OnDrawGizmos()
    {
        Color oldColor = Gizmos.color;
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, range);
        Gizmos.color = oldColor;
    }

    // begin bait fadeout
    public void EndBait()
    {
        // Only starts the animation; the object is removed later by destroyBait.
        gameObject.GetComponent<Animator>().SetTrigger("LureClick");
    }

    // fire off destruction of bait
    public void destroyBait()
    {
        // refocus camera after lure destruction
        Camera.main.GetComponent<FollowTarget_X_Y>().Follow_Y_Distance = gameObject.transform.position.y;
        // Sets the camera's vertical follow to where the lure ended and stops it tracking the
        // bait.
        Camera.main.GetComponent<Camera_scroll>().followBait = false;

        if (baited != null)
        {
            // A final scan with no cap picks up fish in range before the group switches state.
            CheckForFishes(9999999);
            baited.State = FishGroup.GroupState.Group;
        }

        AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Weapons/ExplosionUnderWater01");
        // The distant boss sound plays only from act 3 onward and only when the lure is at or
        // below -100.
        if (GamDataCollector.instance.currentAct >= 3 && transform.position.y <= -100f)
        {
            AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Fishes/FishSoundBossDistant01");
        }

        Destroy(gameObject);
    }

    public void spawnParticle()
    {
        // Shake settings are set before stress is applied so this burst uses them; the particle
        // object is removed after 6 seconds.
        Camera.main.GetComponent<CameraShake>().frequency = 50f;
        Camera.main.GetComponent<CameraShake>().recoverySpeed = 2f;
        Camera.main.GetComponent<CameraShake>().InduceStress(1f);
        GameObject particle = Instantiate(particleEffect, transform.position, Quaternion.identity);
        gameObject.GetComponent<Animator>().StopPlayback();
        Destroy(particle, 6);
    }
}
