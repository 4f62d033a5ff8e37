/*
 * Plays a splash effect and a sound when the object crosses the ocean surface, with separate
 * sounds for entering and leaving. Awake records the starting state so that nothing fires at load.
 * Update compares a fresh reading from GetInWater with the stored state and limits effects to one
 * per minInterval. GetInWater samples the Crest water height in the way set by detectionMode.
 */
using Crest;
using UnityEngine;

public class SplashDetector : MonoBehaviour
{
    public string exitWaterSFX = "event:/SFX/Environment/SplashWaterSmall01";
    public string enterWaterSFX = "event:/SFX/Environment/ImpactWater01";

    public GameObject splashEffect;
    [Tooltip("Minimum time between effects")]
    public float minInterval;

    bool underWater;

    Collider collider;
    /// <summary>
    /// Starts far in the past so that minInterval never blocks the first crossing.
    /// </summary>
    float lastEffectTime = -999;

    public enum DetectionMode
    {
        Transform,
        WholeCollider,
        ColliderFront,
        ColliderRight
    }
    public DetectionMode detectionMode;

    void Awake()
    {
        // Only the collider-based modes use this; Transform mode works without a collider.
        collider = GetComponent<Collider>();

        underWater = GetInWater();
    }

    void Update()
    {
        bool inwater = GetInWater();

        if(inwater != underWater)
        {
            // A crossing within minInterval of the last effect plays nothing, but underWater is
            // still updated below, so the stored state keeps up with the real position.
            if(Time.time >= lastEffectTime + minInterval)
            {
                if (inwater == true)
                {
                    if (splashEffect != null)
                    {
                        // The spawned effect is destroyed after two seconds, whatever its own
                        // lifetime.
                        Destroy(Instantiate(splashEffect, transform.position, Quaternion.identity), 2);
                    } 

                    AudioManager.instance?.PlayOneShot(gameObject, enterWaterSFX);
                } 
                else
                {
                    if (splashEffect != null)
                    {
                        Destroy(Instantiate(splashEffect, transform.position, Quaternion.identity), 2);
                    } 

                    AudioManager.instance?.PlayOneShot(gameObject, exitWaterSFX);
                }

                lastEffectTime = Time.time;
            }

            underWater = inwater;
        }
    }

    bool GetInWater()
    {
        // With no ocean renderer present, the water level is taken as 0.
        float waterLevel = OceanRenderer.Instance?.GetWaterLevel(transform.position) ?? 0f;
        // Starts at the stored state, so a mode not handled below reports no change.
        bool inWater = underWater;
        switch (detectionMode)
        {
            case DetectionMode.Transform:
                {
                    inWater = transform.position.y < waterLevel;
                    break;
                }
            case DetectionMode.WholeCollider:
                {
                    // Entering needs the collider's top below the surface and leaving needs its
                    // bottom above it. A half-submerged object therefore keeps its current state
                    // instead of flickering between states.
                    if (!underWater)
                    {
                        inWater = collider.bounds.max.y < waterLevel;
                    } 
                    else
                    {
                        inWater = collider.bounds.min.y < waterLevel;
                    }
                    break;
                }
            case DetectionMode.ColliderFront:
                {
                    // Uses the point on the collider nearest a spot 5 units ahead, compared with
                    // the water height at that point rather than at the transform.
                    Vector3 point = collider.ClosestPoint(transform.position + transform.forward * 5);
                    float level = OceanRenderer.Instance?.GetWaterLevel(point) ?? 0f;
                    inWater = point.y < level;
                    break;
                }
            case DetectionMode.ColliderRight:
                {
                    Vector3 point = collider.ClosestPoint(transform.position + transform.right * 5);
                    float level = OceanRenderer.Instance?.GetWaterLevel(point) ?? 0f;
                    inWater = point.y < level;
                    break;
                }
        }
        return inWater;
    }
}
