/*
 * A projectile that lives at most 2 seconds and is removed once it drops below the ocean surface
 * at its position. Each frame it casts a ray from the main camera through itself. A hit on a
 * "fish" passes the damage set by DMG to that fish's droploot. Boss head, body and tail hits reach
 * BossFishDestroy only for cannon bullets. Every tagged hit plays a ricochet sound, leaves a
 * particle effect that is removed after 2 seconds, and destroys the bullet.
 */
using UnityEngine;
using Crest;

public class pew : MonoBehaviour
{
    public string bulletType = "";
    Rigidbody rb;
    public GameObject fish;
    int bulletDMG;
    public GameObject particle;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        Destroy(gameObject, 2f);
    }

    private void Awake() {
    }

    void Update()
    {
        // Destroy takes effect at the end of the frame, so the raycast below still runs on the
        // frame the bullet goes under water.
        if (transform.position.y < OceanRenderer.Instance.GetWaterLevel(transform.position))
        {
            Destroy(gameObject);
        }

        RaycastHit hit;
        
        // The ray runs from the camera through the bullet for up to 100 units. It reports what the
        // camera sees in the bullet's direction, which can be nearer or farther than the bullet
        // itself.
        Ray ray = new Ray(Camera.main.transform.position, (this.transform.position - Camera.main.transform.position));

            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.collider.gameObject.tag == "fish") //Fish
                {
                    fish = hit.collider.gameObject;

                    fish.transform.parent.GetComponent<droploot>().hitTheFish(bulletDMG);
                    AudioManager.instance?.PlayOneShot(this.gameObject, "event:/SFX/Weapons/Ricochet02");
                    Destroy(Instantiate(particle, hit.point, Quaternion.identity), 2f);
                    Destroy(gameObject);
                }
                if (hit.collider.gameObject.tag == "bossHead")
                {
                    // Other bullet types still ricochet and are destroyed here, but deal no boss
                    // damage.
                    if(bulletType == "cannon")
                    {
                        hit.collider.transform.parent.GetComponent<BossFishDestroy>().hitHead();
                    }
                    AudioManager.instance?.PlayOneShot(this.gameObject, "event:/SFX/Weapons/Ricochet02");
                    Destroy(Instantiate(particle, hit.point, Quaternion.identity), 2f);
                    Destroy(gameObject);
                }
                if (hit.collider.gameObject.tag == "bossBody")
                {
                    if (bulletType == "cannon")
                    {
                        hit.collider.transform.parent.GetComponent<BossFishDestroy>().hitBody();
                    }
                    AudioManager.instance?.PlayOneShot(this.gameObject, "event:/SFX/Weapons/Ricochet02");
                    Destroy(Instantiate(particle, hit.point, Quaternion.identity), 2f);
                    Destroy(gameObject);
                }
                if (hit.collider.gameObject.tag == "bossTail")
                {
                    if (bulletType == "cannon")
                    {
                        hit.collider.transform.parent.GetComponent<BossFishDestroy>().hitTail();
                    }
                    AudioManager.instance?.PlayOneShot(this.gameObject, "event:/SFX/Weapons/Ricochet02");
                    Destroy(Instantiate(particle, hit.point, Quaternion.identity), 2f);
                    Destroy(gameObject);
                }
            }
    }

    /// <summary>
    /// Sets the damage later given to hitTheFish; until this is called the damage is 0.
    /// </summary>
    public void DMG(int DMG)
    {
        bulletDMG = DMG;
    }
}
