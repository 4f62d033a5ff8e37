/*
 * Tracks a fish's health and breaks the fish apart at zero. hitTheFish subtracts damage; at or
 * below zero it shakes the camera, spawns a short-lived explosion effect and loot, detaches and
 * flings the child rigidbodies, disables the box colliders and plays a size-numbered FMOD sound.
 * Update then destroys each loose part once it is farther than partDistance from the fish, and
 * destroys the fish when its HP is gone and no parts remain.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class droploot : MonoBehaviour
{
    public Rigidbody[] prefabs;
    [Range(0, 5)] public int maxLootDrop;
    [Range(0, 5)] public int minLootDrop;
    /// <summary>
    /// Selects both the loot prefab, prefabs[fishSize - 1], and the sound suffix; fishSize 3 uses
    /// prefabs[2] and "FishDestroy03".
    /// </summary>
    [Range(1,4)]public int fishSize;
     

    public float explosionPower = 100f;
    public float spinPower = 50f;
    
    Vector3 torque;
    
    public Rigidbody[] allChildren;
    public BoxCollider[] allBoxColliders;
    public GameObject explodeEffect;
    public float HP = 100;
    
    public List<Rigidbody> childRigids = new List<Rigidbody>();
    [Range(1,500)]public int partDistance;

    public List<Rigidbody> fishParts = new List<Rigidbody>();

    void Start()
    {
        allChildren = GetComponentsInChildren<Rigidbody>();
        allBoxColliders = GetComponentsInChildren<BoxCollider>();
    }

    private void Update()
    {
        if (HP <= 0 && fishParts.Count == 0)
        {
            Destroy(gameObject);
        }

        if (fishParts.Count != 0)
        {
            // Iterates over a copy so parts can be removed from the list inside the loop.
            foreach (var fishPart in fishParts.ToArray())
            {

                if (Vector3.Distance(transform.position, fishPart.transform.position) > partDistance)
                {
                    fishParts.Remove(fishPart);
                    Destroy(fishPart.gameObject);
                    
                }
            }
        }
    }

    public void hitTheFish(int DMG)
    {
        HP -= DMG;
        // Every call made while HP is already at or below zero runs these steps again, including
        // another loot drop.
        if (HP <= 0)
        {
            Camera.main.GetComponent<CameraShake>().frequency = 50f;
            Camera.main.GetComponent<CameraShake>().recoverySpeed = 3.0f;
            Camera.main.GetComponent<CameraShake>().InduceStress(1);

            Destroy(Instantiate(explodeEffect, transform.position, Quaternion.identity), 2);
           Debug.Log("DEAD");
           // The int Random.Range excludes its upper bound, hence maxLootDrop + 1. Example: min 1
           // and max 3 drop 1, 2 or 3 items.
           for (int i = 0, drops = Random.Range(minLootDrop,maxLootDrop+1); i < drops; i++)
           {
               // The integer offsets also exclude the upper bound, so x shifts by -4 to 3 and y by
               // -3 to 2.
               Vector3 randomPos = new Vector3(transform.position.x + Random.Range(-4,4),transform.position.y + Random.Range(-3,3),transform.position.z);
               Instantiate(prefabs[fishSize-1], randomPos, prefabs[fishSize-1].transform.rotation);
           }
        }

        if (HP <= 0)
        {
            allChildren = GetComponentsInChildren<Rigidbody>();
            allBoxColliders = GetComponentsInChildren<BoxCollider>();
            Rigidbody fish = GetComponent<Rigidbody>();
            
            foreach (Rigidbody child in allChildren)
            {
                // GetComponentsInChildren includes the fish's own Rigidbody, which stays attached.
                if (child == fish) continue;
                child.velocity = fish.velocity;
                // Unparented parts move on their own, and the list lets Update remove them by
                // distance.
                child.transform.parent = null;
                fishParts.Add(child);
                childRigids.Add(child);
                child.isKinematic = false;
                child.AddRelativeForce(Random.onUnitSphere*explosionPower/2);
                child.angularVelocity = Random.insideUnitSphere *spinPower;
            }

            foreach (BoxCollider col in allBoxColliders)
            {
                col.enabled = false;
            }
            
            AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Fishes/FishDestroy0" + fishSize);
        }
    }
}
