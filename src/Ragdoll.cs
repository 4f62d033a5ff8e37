/*
 * Turns a ragdoll on when this component is enabled: child colliders are disabled in Awake, and
 * OnEnable destroys this object's own collider and enables the rest. If the component starts
 * enabled, Awake and then OnEnable both run, so the ragdoll is on from the start.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    private Collider[] allColliders;

    void Awake()
    {
        allColliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in allColliders)
        {
            c.enabled = false;
        }
    }

    void OnEnable()
    {
        Destroy(GetComponent<Collider>());
        foreach (Collider c in allColliders)
        {
            c.enabled = true;
        }
    }
}
