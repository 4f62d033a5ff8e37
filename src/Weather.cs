/*
 * Drives a storm's strength from how many spawned characters are alive. The alive count is turned
 * into a value from 0 (none alive) to 1 (all alive), and UpdateValues uses it to set ocean wave
 * weight, rain particles, storm cloud position and volume cloud settings, with lower values giving
 * a heavier storm. Update polls the count each frame and eases toward a new value when the count
 * changes. A randomized timer also spawns lightning inside the storm cloud's box collider and
 * schedules thunder by distance. Start reads GamDataCollector.instance, so that must already be
 * set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Crest;
using Yangrc.VolumeCloud;

public class Weather : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so that static callers such as CheckStormAmbient can reach the scene's
    /// component.
    /// </summary>
    public static Weather instance;
    public GameObject moon;
    public float moon_scale;
    GameObject visibleMoon;
    GameObject manSpawn;
    public float moon_dist2zero = 10;
    public float moon_y = 10;
    public float moon_x = 10;
    public GameObject ocean;
    public float oceanMinWeight = 0.2f;
    public GameObject camRainPE;
    public float camRainPE_max = 1f;
    public float camRainPE_min;
    public GameObject triplanarWallPE;
    public GameObject triplanarGroundPE;
    public float triplanarWallPE_min = 100;
    public float triplanarWallPE_max = 10000;
    public float triplanarGroundPE_min = 100;
    public float triplanarGroundPE_max = 10000;
    public GameObject stromCloud;
    public Vector3 stormCloudStartPos;
    public Vector3 stormCloudEndPos;
    public float minTimeBetween = 5f;
    public float maxTimeBetween = 9f;
    public int manAliveCountMax;
    public int manAliveCount;

    private float timer;
    private float timeBetween;
    public int oldManAliveCount;
    public float testOut;
    public float testOutInverse;
    public float nn;
    public float onn;
    /// <summary>
    /// True while the eased value is still moving toward normalizedTargetRange. While it is set,
    /// new alive-count changes are not picked up.
    /// </summary>
    public bool laskuKesken;
    public bool debug;
    public GameObject lightning;
    [Header("Time")]
    public float normalizedTargetRange;
    /// <summary>
    /// The current eased value passed to UpdateValues. It is lowered toward normalizedTargetRange
    /// over later frames.
    /// </summary>
    public float oldnormalizedRange = 0;

    [Header("WeatherProfile")]
    public VolumeCloudConfiguration cloudConfg;
    [Range(0f, 1f)]
    public float cloudShapeStart;
    [Range(0f, 1f)]
    public float cloudTypeStart;
    [Range(0f, 1f)]
    public float cloudCoverageStart;

    [Header("Lightning")]
    public float randomMin;



    
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        timeBetween = UnityEngine.Random.Range(minTimeBetween, maxTimeBetween);

        visibleMoon = moon.transform.Find("Moon_Empthy").gameObject;

        manSpawn = GamDataCollector.instance.manSpawner;
        manAliveCountMax = manSpawn.GetComponent<Man_SpawnControl>().GetAliveCount();

        ocean = GamDataCollector.instance.ocean;

        // Both counts start at the maximum, so the first UpdateValues call gets 1, the calmest
        // settings.
        oldManAliveCount = manAliveCountMax;
        manAliveCount = manAliveCountMax;
        float targetNormalized = Mathf.InverseLerp(0f, manAliveCountMax, manAliveCount);
        UpdateValues(targetNormalized);
    }

    
    void Update()
    {
        moon.transform.position = new Vector3(moon_x, moon_y, moon_dist2zero);
        visibleMoon.transform.localScale = new Vector3(moon_scale, moon_scale, moon_scale);
        visibleMoon.transform.LookAt(Camera.main.transform);

        if (!debug)
        {
            manAliveCount = manSpawn.GetComponent<Man_SpawnControl>().GetAliveCount();

            timer += Time.deltaTime;
            if (timer >= timeBetween)
            {
                Lightning();
                timer = 0f;
                timeBetween = UnityEngine.Random.Range(minTimeBetween, maxTimeBetween);
            }

            // oldManAliveCount is only updated here, so a change that happens during easing is
            // picked up after the current easing ends. Returning skips the easing step for this
            // frame.
            if (oldManAliveCount != manAliveCount && !laskuKesken)
            {
                normalizedTargetRange = Mathf.InverseLerp(0f, manAliveCountMax, manAliveCount);
                // The start value is one step above the target. With a maximum of 10 and 7 alive,
                // easing runs from 0.8 down to 0.7.
                oldnormalizedRange = Mathf.InverseLerp(0f, manAliveCountMax, manAliveCount+1);
                laskuKesken = true;
                oldManAliveCount = manAliveCount;
                return;
            }


            if (oldnormalizedRange > normalizedTargetRange)
            {
                // Lowers the value by 0.01 per second. In the example above, the 0.1 step takes
                // about ten seconds.
                oldnormalizedRange -= Time.deltaTime*0.01f;
                UpdateValues(oldnormalizedRange);
                
            }
            else
            {
                laskuKesken = false;
            }
        }
        else
        {
            // Debug mode reads manAliveCount as set in the inspector and applies it straight away
            // with no easing. The local variable shadows the field.
            float normalizedTargetRange = Mathf.InverseLerp(0f, manAliveCountMax, manAliveCount);
            nn = normalizedTargetRange;
            
            timer += Time.deltaTime;
            if (timer >= timeBetween)
            {
                Lightning();
                timer = 0f;
                timeBetween = UnityEngine.Random.Range(minTimeBetween, maxTimeBetween);
            }
            UpdateValues(normalizedTargetRange);
        }

        
    }
    
    /// <summary>
    /// Maps the 0–1 value to each effect by lerping from its storm extreme (at 0) to its calm value
    /// (at 1). For example, a value of 0.5 puts the ocean weight halfway between 1 and
    /// oceanMinWeight.
    /// </summary>
    void UpdateValues(float target)
    {
        testOut = Mathf.Lerp(0f, 1f, target);
        testOutInverse = Mathf.Lerp(1f, 0f, target);

        float newWeight = Mathf.Lerp(1f, oceanMinWeight, target);
        float newCamEmission = Mathf.Lerp(camRainPE_max, camRainPE_min, target);
        float newTriGroundRate = Mathf.Lerp(triplanarGroundPE_max, triplanarGroundPE_min, target);
        float newTriWallRate = Mathf.Lerp(triplanarWallPE_max, triplanarWallPE_min, target);
        Vector3 newStormPos = Vector3.Lerp(stormCloudEndPos, stormCloudStartPos, target);

        ocean.GetComponentInChildren<ShapeGerstnerBatched>()._weight = newWeight;

        // Each child must have a ParticleSystem. Rain visibility is set through the alpha of the
        // start color, which goes from camRainPE_max at 0 to camRainPE_min at 1.
        foreach (Transform child in camRainPE.transform)
        {
            var newColor = child.GetComponent<ParticleSystem>().main;
            newColor.startColor = new Color(0.95f, 0.95f, 0.95f, newCamEmission);
        }

        foreach (Transform child in triplanarGroundPE.transform)
        {
            var newEmission = child.GetComponent<ParticleSystem>().emission;
            newEmission.rateOverTime = newTriGroundRate;
        }

        foreach (Transform child in triplanarWallPE.transform)
        {
            var newEmission = child.GetComponent<ParticleSystem>().emission;
            newEmission.rateOverTime = newTriWallRate;
        }

        stromCloud.transform.position = newStormPos;


        //Clouds
        cloudConfg.overallDensity = Mathf.Lerp(1f, cloudShapeStart, target);
        cloudConfg.cloudTypeModifier = Mathf.Lerp(1f, cloudTypeStart, target);
        cloudConfg.cloudCoverageModifier = Mathf.Lerp(1f, cloudCoverageStart, target);
    }

    void Lightning()
    {
        BoxCollider bc = stromCloud.GetComponent<BoxCollider>();
        Vector3 stormCenter = stromCloud.transform.position;
        float stormSizeX = bc.size.x * stromCloud.transform.localScale.x;
        float stormSizeY = bc.size.y * stromCloud.transform.localScale.y;
        float stormSizeZ = bc.size.z * stromCloud.transform.localScale.z;
        // The strike's x and z are drawn within plus or minus half the scaled box size.
        float max = stormSizeX / 2;

        float ny = stormSizeY / 2;
        float nx = UnityEngine.Random.Range(max, max * -1);
        float nz = UnityEngine.Random.Range(stormSizeZ / 2, (stormSizeZ / 2) * -1);


        // This gives an x between center.x and center.x plus the full width, a y at center.y plus
        // half the height, and a z between center.z and center.z plus the full depth. The
        // collider's center offset is then added.
        float halfNy = stormCenter.x + stormSizeX / 2 - nx;
        float halfNz = stormCenter.y + stormSizeY - ny;
        float halfNx = stormCenter.z + stormSizeZ / 2 + nz;






        GameObject f = Instantiate(lightning, new Vector3(halfNy, halfNz, halfNx) + bc.center, lightning.transform.rotation);
        // This distance is the absolute z coordinate of the strike, because only z differs from
        // the compared point.
        float dist = Vector3.Distance(f.transform.position, new Vector3(f.transform.position.x, f.transform.position.y, 0));
        float distN = Mathf.InverseLerp(0, 15000f, dist);
        float volume = Mathf.Lerp(0.5f, 0, distN);
        // At z 2100, the distance is 2100, so volume is about 0.43 and lightning sounds after 3 s.
        // At z 8000, only thunder plays, after 2 s.
        if (dist <= 4000f)
        {
            StartCoroutine(Delay(dist / 700.0f, volume));

        }
        else
        {
            StartCoroutine(ThunderDelay(dist / 4000.0f));
        }

        Debug.Log("Distance:  " + dist);

        // Parenting keeps the strike moving with the cloud until it is destroyed three seconds
        // later.
        f.transform.parent = stromCloud.transform;
        Destroy(f, 3f);


    }

    public static void CheckStormAmbient()
    {
        if (instance == null || Man_SpawnControl.instance == null || AudioManager.instance == null)
        {
            print("Storm ambient check failed. null instance");
            return;
        }

        // Uses integer division, so with a maximum of 7 the ambient starts when 3 are alive.
        if (Man_SpawnControl.instance.GetAliveCount() == instance.manAliveCountMax / 2)
        {
            AudioManager.instance.PlayStormAmbient();
        }
        
    }

    IEnumerator Delay(float delay, float volume)
    {
        

        yield return new WaitForSeconds(delay);
        AudioManager.instance.PlayLightning(volume);
        AudioManager.instance.PlayThunder(0);
    }

    IEnumerator ThunderDelay(float delay)
    {

        yield return new WaitForSeconds(delay);
        AudioManager.instance.PlayThunder(5000);
    }
}
