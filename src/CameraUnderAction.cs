/*
 * Each frame compares this object's height with the ocean surface sampled at its position and
 * switches scene effects to match. Below the surface the main camera's volume clouds, the moon and
 * the rain are turned off and the indirect light on, and above the surface the reverse.
 */
using Crest;
using UnityEngine;
using Yangrc.VolumeCloud;

public class CameraUnderAction : MonoBehaviour
{
    public bool underwater;
    public float waterLevel;
    GameObject camera;
    public GameObject moon;
    public GameObject rain;

    public GameObject indirectLight;

    // Start is called before the first frame update
    void Start()
    {
        camera  = gameObject;
  
    }

    // Update is called once per frame
    void Update()
    {

        // With no ocean instance, the null-conditional and coalescing operators give a water level
        // of 0, so the height test still runs.
        waterLevel = OceanRenderer.Instance?.GetWaterLevel(gameObject.transform.position) ?? 0;

        underwater = transform.position.y < waterLevel;

        if(underwater)
        {

            Camera.main.GetComponent<VolumeCloudRenderer>().enabled = false;
            moon.SetActive(false);
            rain.SetActive(false);
            indirectLight.SetActive(true);

        }
        else
        {

            Camera.main.GetComponent<VolumeCloudRenderer>().enabled = true;
            moon.SetActive(true);
            rain.SetActive(true);
            indirectLight.SetActive(false);
        }

    }
}
