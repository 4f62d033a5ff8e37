/*
 * Mirrors this component's enabled state into the EngineRunning bool on the Animator of the object
 * named "ShipWhitebox".
 */
using UnityEngine;

public class EngineControl : MonoBehaviour
{
    void OnDisable()
    {
        GameObject.Find("ShipWhitebox").GetComponent<Animator>().SetBool("EngineRunning", false);
    }

    void OnEnable()
    {
        GameObject.Find("ShipWhitebox").GetComponent<Animator>().SetBool("EngineRunning", true);
    }
}
