using UnityEngine;

public class Route : MonoBehaviour
{
    [SerializeField] // Makes Unity serialize the private field
    private Transform[] controlPoints;

    private Vector3 gizmosPosition;

    //We're gonna drow the gixmos or the lines that render the path the boat will take
    void OnDrawGizmos()
    {
        for(float t = 0; t < 1; t += 0.05f)
        {
            //B(t) = (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3 P3
            gizmosPosition = Mathf.Pow(1 - t, 3) * controlPoints[0].position +
                3f * Mathf.Pow(1 - t, 2) * t * controlPoints[1].position +
                3f * (1 - t) * Mathf.Pow(t, 2) * controlPoints[2].position +
                Mathf.Pow(t, 3) * controlPoints[3].position;
            Gizmos.DrawSphere(gizmosPosition, 0.25f);
        }
    }

}
