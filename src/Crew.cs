/*
 * Tracks one deployed sailor. While enabled, it sits in the spawn controller's activeCrew list. A
 * fish hitting its trigger, or a call to KillAll, plays a death sound and dialog and clears alive.
 * The next Update then climbs to the root Man_SpawnControl, marks the record with the same name
 * dead and not in use, frees its route slot, rechecks the storm ambience and destroys the object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Crew : MonoBehaviour
{
    /// <summary>
    /// Every Awake overwrites this, so it holds the sailor that woke last.
    /// </summary>
    public static Crew instance;
    public CrewVoiceLines dialog;

    public string name;
    public bool alive = true;
    public bool inUse = true;
    public bool isQuestioned;

    /// <summary>
    /// crewIndex indexes Man_SpawnControl.crewMember, and spotti is this sailor's route slot index
    /// into awailability.
    /// </summary>
    public int crewIndex;
    public int spotti;

    string teksti;

    bool sayShoot = false;
    bool sayIdle = false;

    float idleTimer;
    float textTimer = 0f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        sayShoot = false;
        sayIdle = false;
        textTimer = 0.0f;
    }

    void OnEnable()
    {
        Man_SpawnControl.instance?.activeCrew.Add(this);
    }

    void OnDisable()
    {
        Man_SpawnControl.instance?.activeCrew.Remove(this);
    }
    
    void Update()
    {
        if (alive == false)
        {
            Transform parent = transform.parent;
            // Walks up to the topmost ancestor, which is expected to carry Man_SpawnControl.
            for (; parent.parent != null;) { parent = parent.parent; }

            List<CrewMember_variable> crewMember = parent.GetComponent<Man_SpawnControl>().crewMember;
            for (int i = 0; i < crewMember.Count; i++)
            {
                if (crewMember[i].name == name)
                {
                    crewMember[i].alive = false;
                    crewMember[i].inUse = false;
                    List<bool> availability = parent.GetComponent<Man_SpawnControl>().awailability;
                    for (int j = 0; j < availability.Count; j++)
                    {
                        // Only the entry at spotti is set to true, so a spotti outside the list
                        // frees no slot.
                        if (j == spotti)
                        {
                            availability[spotti] = true;
                        }
                    }

                    Weather.CheckStormAmbient();

                    Destroy(gameObject);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var fish = other.transform.parent?.GetComponent<Fish>();

        // Only a fish on its curve that has not yet killed counts. hasKilled is set below for
        // ordinary fish only, not for boss fish.
        if (fish != null && fish.OnBezier && !fish.hasKilled)
        {
            Camera.main.GetComponent<CameraShake>().frequency = 50;
            // Larger fish recover more slowly: fishSize 2 gives a recoverySpeed of 3.
            Camera.main.GetComponent<CameraShake>().recoverySpeed = 5 - other.transform.parent.GetComponent<droploot>().fishSize;
            Camera.main.GetComponent<CameraShake>().InduceStress(1f);

            // A death during recall selection (state 6) hides the marker and returns the
            // controller to state 0.
            if (Man_SpawnControl.instance.state == 6)
            {
                Man_SpawnControl.instance.youcanSpawn.SetActive(false);
                Man_SpawnControl.instance.state = 0;
            }

            // Integer Random.Range excludes 5, so one of Death01 to Death04 plays.
            AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Crew/Death0" + UnityEngine.Random.Range(1, 5));
            alive = false;
            CaptainDialog.instance.DeathDialog();
            CrewDialogs.instance.DeathDialogs(name);

            if (other.transform.parent.GetComponent<BossFish>() != null)
                AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Ship/HitMetal02");
            else
            {
                AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Ship/HitMetal01");
                fish.hasKilled = true;
            }
        }
    }

    public void KillAll()
    {
        AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Crew/Death0" + UnityEngine.Random.Range(1, 5));
        alive = false;
        CaptainDialog.instance.DeathDialog();
        CrewDialogs.instance.DeathDialogs(name);

        if (Man_SpawnControl.instance.state == 6)
        {
            Man_SpawnControl.instance.youcanSpawn.SetActive(false);
            Man_SpawnControl.instance.state = 0;
        }
    }
}
