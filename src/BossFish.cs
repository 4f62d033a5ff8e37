/*
 * Boss version of Fish that flies along Bezier curves. Awake gives it its own one-fish group, so
 * Bait scans never claim it. While in water or on a curve it first follows the run-up curve and
 * then the jump curve. After that it hands control to physics and drifts toward -x. Out of water
 * it falls with gravity and turns to face its velocity. It is switched off beyond 1000 units from
 * the origin on x.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using Crest;

public class BossFish : Fish
{
    protected override void Awake()
    {
        base.Awake();
        FishGroup newGroup = new FishGroup();
        group = newGroup;
        group.fishes.Add(this);
    }
    /// <summary>
    /// Empty overrides replace the base enable and disable steps, which are skipped for the boss.
    /// </summary>
    protected override void OnDisable()
    {
    }
    protected override void OnEnable()
    {
    }

    public override void Update()
    {
        if (Mathf.Abs(transform.position.x) > 1000f)
            gameObject.SetActive(false);

        if(InWater || OnBezier)
        {
            if (!jumped)
            {
                // If enabled without curves set up, it sets itself up on a show route.
                if (!jumpBezier.initialized || !runupBezier.initialized)
                {
                    print("boss enabled without bosscontroller");
                    BossController.instance.SetupBoss(BossController.instance.showRoutes);
                }

                // lastLerp tracks progress from 0 to 1; the run-up must finish before the jump
                // curve starts.
                if (runupBezier.lastLerp < 1f)
                {
                    MoveAlongBezier(ref runupBezier);
                }
                else if (jumpBezier.lastLerp < 1f)
                {
                    MoveAlongBezier(ref jumpBezier);

                    if(!startedJump && !InWater)
                    {
                        startedJump = true;
                    }
                }
                else
                {
                    jumped = true;
                    // At the end of the jump, physics takes over, launching it forward at
                    // maxSpeed.
                    rigidbody.isKinematic = false;
                    rigidbody.velocity = transform.forward * maxSpeed;
                }
            }
            else
            {
                // The target is always one unit toward -x and half a unit down from where it is,
                // so it keeps drifting.
                MoveTowards(transform.position - Vector3.right + (Vector3.down * 0.5f), 1f, 1f);
            }
        }
        else
        {
            // The large factor times rotateSpeed lets the rotation catch up with the falling
            // velocity almost at once.
            float speed = 3999f;
            rigidbody.velocity += Vector3.down * 9.82f * Time.deltaTime;

            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(rigidbody.velocity), speed * profile.rotateSpeed * Time.deltaTime);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 5);

        GenericTools.DrawBezier(runupBezier, 0.05f);
        GenericTools.DrawBezier(jumpBezier, 0.05f);
    }
}
