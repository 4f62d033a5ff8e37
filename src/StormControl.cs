/*
 * Each frame, spins the storm about its vertical axis and moves it along a Bezier curve built from
 * the route transform. The fewer crew are alive relative to the total, the further along the curve
 * its target lies: 20 of 20 alive gives 0, 10 of 20 gives 0.5, and none gives 1. The storm moves
 * toward that point at speed units per second rather than jumping to it.
 */
using UnityEngine;

public class StormControl : MonoBehaviour
{
    public float speed = 5;
    public float rotateSpeed = 720;

    public Transform route;
    GenericTools.Bezier stormBezier;

    private void Update()
    {
        // Rebuilt every frame, so the curve follows the route's current layout; the gizmo draws
        // this same curve.
        stormBezier = GenericTools.BezierFromRoute(route);
        transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);

        float amount = 1 - ((float)GetCrewAmount() / GetMaxCrew());
        Vector3 targetPos = GenericTools.GetBezierPosition(stormBezier, amount);

        transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
        GenericTools.GetClosestLerp(stormBezier, transform.position, 0.0001f);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        GenericTools.DrawBezier(stormBezier, 0.05f);
    }

    int GetCrewAmount()
    {
        if (Man_SpawnControl.instance != null)
        {
            return Man_SpawnControl.instance.GetAliveCount();
        }
        return 20;
    }

    int GetMaxCrew()
    {
        // The count check keeps the divisor above zero; with an empty crew list the maximum falls
        // back to 20.
        if (Man_SpawnControl.instance != null && Man_SpawnControl.instance.crewMember.Count > 0)
        {
            return Man_SpawnControl.instance.crewMember.Count;
        }

        return 20;
    }
}
