/*
 * Drives one ship weapon, either a single cannon or a turret with three swappable gun models.
 * While a living crew member in use stands in its trigger, it turns toward the mouse within limits
 * and fires on Fire1. OnTriggerStay and OnTriggerExit record that crew member. Update aims, checks
 * the cursor angle and what the click ray hits, then starts shooter for a real volley or
 * shootBlanks for a silent cooldown. Both coroutines hold canShoot false until their wait ends, so
 * only one volley runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cannon : MonoBehaviour {
    public float bulletSpeed = 3000;
    public float bulletWaitTime = .5f;
    public int DMG = 20;
    public float rotationSpeed = 500;
    /// <summary>
    /// Lower bound, in degrees of z rotation, of the turning arc; Update keeps the angle between
    /// rotateRange + 1 and 269, e.g. 91 to 269 for 90.
    /// </summary>
    [Range(180, 90)]
    public float rotateRange = 90;
    [Tooltip("The cursor angles between which the cannon can fire. Used to prevent firing when cursor is behind cannon.")]
    public RangeFloat cursorRange = new RangeFloat(-45, 110);
    public float testi = 1;
    private int gunType = 1;
    /// <summary>
    /// Bullets per turret volley, set each frame in Update from whichever gun model is active.
    /// </summary>
    private float gunBurst = 1;
    public string gunTypeName;
    public GameObject[] guns;
    public GameObject alert;

    public Rigidbody pew;
    public GameObject spawnPoint;
    /// <summary>
    /// Static, so one value is shared by every cannon; firing is allowed only while it is earlier
    /// than this frame's time since level load minus deltaTime, and -99 starts it unblocked.
    /// </summary>
    public static float blockedTime = -99;

    public Animator animGuns;
    public Animator animGear;

    private GameObject crewMember;

    public ParticleSystem particle;
    public ParticleSystem shellParticle;

    public bool canShoot, dragItem, crewMemberOnCannon;

    public GameObject gunBluePrint;

    // Start is called before the first frame update
    void Start() {
        particle = GetComponentInChildren<ParticleSystem>();

        if (particle != null) {
            particle.Stop();
        }

        if (shellParticle != null) {
            shellParticle.Stop();
        }

        crewMemberOnCannon = false;

        canShoot = true;
        if (gunTypeName == "turret") {
            // Turret children are looked up by index: 0 to 2 are the gun models and 3 is the
            // muzzle, so guns needs at least three slots.
            spawnPoint = transform.GetChild(3).gameObject;
            guns[0] = transform.GetChild(0).gameObject;
            guns[1] = transform.GetChild(1).gameObject;
            guns[2] = transform.GetChild(2).gameObject;
        }
    }

    // Update is called once per frame
    void Update() {
        if (Time.timeScale != 0 && !GamDataCollector.instance.cutSceneIsPlaying) {
            if (crewMember != null && !dragItem && crewMemberOnCannon) {
                if (crewMember.GetComponent<Crew>().alive && crewMember.GetComponent<Crew>().inUse) {
                    Vector3 pos = -Camera.main.WorldToScreenPoint(transform.position);
                    Vector3 dir = -Input.mousePosition - pos;
                    float angle2 = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                    // Rotation happens only while the current z angle lies between rotateRange and
                    // 270; the clamp below pulls back any step that overshoots that arc.
                    if (transform.rotation.eulerAngles.z <= 270) {
                        if (transform.rotation.eulerAngles.z >= rotateRange) {
                            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.AngleAxis(angle2, Vector3.forward), rotationSpeed * Time.deltaTime);

                            Vector3 euler = transform.rotation.eulerAngles;
                            if (euler.z > 270 || euler.z < rotateRange) {
                                euler.z = Mathf.Clamp(euler.z, rotateRange + 1, 269);
                                transform.rotation = Quaternion.Euler(euler);
                            }
                        }
                    }



                    if (Input.GetButton("Fire1") && !FilterChanger.MainCamUnderWater() && !GameController.HoveringOverClickable() && !GamDataCollector.instance.cutSceneIsPlaying) {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        // Intersects the mouse ray with the z = 0 plane, then takes the cursor's
                        // angle from the cannon's right axis to test it against cursorRange.
                        float t = -ray.origin.z / ray.direction.z;
                        Vector2 wpos = (Vector2) ray.origin + (Vector2) ray.direction * t - (Vector2) transform.position;
                        float angle3 = Vector2.SignedAngle(Vector2.right, wpos);
                        bool inFov = cursorRange.Includes(angle3);


                        if (canShoot && !dragItem && inFov) {
                            bool willShoot = false;
                            //lure dropper detection is here
                            foreach (RaycastHit hit in Physics.RaycastAll(ray, 999f)) {
                                if (hit.collider?.GetComponent<LureDropper>() != null) {
                                    willShoot = true;
                                }

                                if (hit.collider?.GetComponent<cannon>() != null) {
                                    willShoot = true;
                                }
                            }
                            if (!willShoot && blockedTime < Time.timeSinceLevelLoad - Time.deltaTime) {
                                StartCoroutine(shooter());
                            } else {
                                StartCoroutine(shootBlanks());
                            }
                        }
                    }

                    // The first active gun model sets the burst: 3, 5 or 8 shots.
                    if (gunTypeName == "turret") {
                        if (guns[0].activeSelf) {
                            gunBurst = 3f;
                        } else if (guns[1].activeSelf) {
                            gunBurst = 5f;
                        } else if (guns[2].activeSelf) {
                            gunBurst = 8f;
                        }
                    }
                }
            }
        }
    }
    IEnumerator shooter() {
        canShoot = false;



        if (gunTypeName == "turret") {
            for (var i = 0; i < gunBurst; i++) {
                if (particle != null) {
                    particle.Play();
                }

                if (shellParticle != null) {
                    shellParticle.Play();
                }
                // Each turret bullet is turned by a random whole angle from -8 to 7 degrees and
                // pushed along its own turned axis, which spreads the volley.
                var mybullet = Instantiate(pew, spawnPoint.transform.position, spawnPoint.transform.rotation);

                mybullet.transform.Rotate(Vector3.forward, UnityEngine.Random.Range(-8, 8));
                mybullet.AddForce(-mybullet.transform.right * bulletSpeed);

                mybullet.GetComponent<pew>().bulletType = gunTypeName;
                mybullet.GetComponent<pew>().DMG(DMG);

                AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Weapons/ShotTurret01");
                yield return new WaitForSeconds(.025f);
            }
        } else {
            var shake = Camera.main.GetComponent<CameraShake>();
            shake.frequency = 50f;
            shake.recoverySpeed = 2;
            Camera.main.GetComponent<CameraShake>().InduceStress(1);
            if (particle != null) {
                particle.Play();
            }

            if (shellParticle != null) {
                shellParticle.Play();
            }
            // A single cannon shot shakes the camera, scales the bullet up six times and pushes it
            // along the cannon's own axis.
            var mybullet = Instantiate(pew, spawnPoint.transform.position, spawnPoint.transform.rotation);
            mybullet.transform.localScale = mybullet.transform.localScale * 6;
            mybullet.AddForce(-transform.right * bulletSpeed);

            mybullet.GetComponent<pew>().bulletType = gunTypeName;
            mybullet.GetComponent<pew>().DMG(DMG);

            AudioManager.instance?.PlayOneShot(gameObject, "event:/SFX/Weapons/ShotCannon01");
            animGuns.SetTrigger("Shoot");
        }

        yield return new WaitForSeconds(bulletWaitTime);
        canShoot = true;
    }

    void OnTriggerStay(Collider other) {
        if (other.GetComponent<Crew>() != null) {
            crewMember = other.gameObject;
            crewMemberOnCannon = true;
        }
    }

    void OnTriggerExit(Collider other) {
        // Any collider leaving the trigger clears the recorded crew member while one is set.
        if (crewMemberOnCannon) {
            crewMember = null;
            crewMemberOnCannon = false;
        }
    }

    public IEnumerator shootBlanks() {
        canShoot = false;
        // Matches a real volley's length: bulletWaitTime plus 0.025 s per burst shot, e.g. 0.5 + 3
        // × 0.025 = 0.575 s.
        yield return new WaitForSeconds(bulletWaitTime + gunBurst * 0.025f);
        canShoot = true;
    }
}
