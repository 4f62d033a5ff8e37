/*
 * Every frame, snaps the object's height to the Crest water level beneath it and prints that
 * level.
 */
using UnityEngine;

public class TestSurface : MonoBehaviour
{
    void Update()
    {
        float level =  Crest.OceanRenderer.Instance.GetWaterLevel(transform.position);
        Vector3 pos = transform.position;
        pos.y = level;
        transform.position = pos;
        print(level);
    }
}
