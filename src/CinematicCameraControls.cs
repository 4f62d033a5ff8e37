/*
 * Holding E sets the time scale to 0.01 and nothing here resets it. Holding space moves the object
 * up 1 unit per scaled second.
 */
using UnityEngine;

public class CinematicCameraControls : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey("e"))
        {
            Time.timeScale = 0.01f;
            Debug.Log("e pressed");
        }
        if (Input.GetKey("space"))
        {
            Debug.Log("space pressed");
            transform.Translate(0.0f, 1.0f * Time.deltaTime, 0.0f);
        }
    }
}
