/*
 * Moves test along a quadratic Bézier curve from start to finish over about one second and draws
 * the current chord as a green debug line. The control point is recomputed each frame as the
 * midpoint raised 5 units, so the control object's position is replaced after Start.
 */
using UnityEngine;

public class kalahyppyPlaceHolder : MonoBehaviour
{
    
    public GameObject start;
    public GameObject finish;
    public GameObject control;
    public GameObject test;

    private Vector3 startingPoint;
    private Vector3 controlPoint;
    private Vector3 endingPoint;
    private float value = 0;


    // Start is called before the first frame update
    void Start()
    {
        startingPoint = start.transform.position;
        endingPoint = finish.transform.position;
        controlPoint = control.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        controlPoint = (startingPoint + (endingPoint - startingPoint) / 2) + Vector3.up * 5;
        if (value < 1)
        {
            value = value + (1 * Time.deltaTime);
            
            var point0 = Vector3.Lerp(startingPoint, controlPoint, value);
            var point1 = Vector3.Lerp(controlPoint, endingPoint, value);

            // At value 0.5 the curve point is a quarter of start, half the control and a quarter
            // of finish, which is 2.5 units above the midpoint.
            this.test.transform.position = Vector3.Lerp(point0, point1, value);
            Debug.DrawLine(point0, point1, Color.green);
        }
    }
}
