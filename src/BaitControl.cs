/*
 * Ends lures on a left click. A click ray of up to 99 units is checked against every collider it
 * hits. An enabled Bait whose LureDropper allows activation is ended.
 */
using UnityEngine;

public class BaitControl : MonoBehaviour
{
    public GameObject baitPrefab;
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // RaycastAll returns every hit, not only the nearest, so overlapping lures are all
            // checked.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 99);
            
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != null)
                {
                    Bait bait = hit.collider.GetComponent<Bait>();
                    if (bait != null && hit.collider.GetComponent<Bait>().enabled && hit.collider.GetComponent<LureDropper>().canActivate)
                    {
                        Debug.Log("Destroyed");

                        bait.EndBait();   
                    }
                }
            }
        }

        // The same press also ends every registered bait, walking the list backward.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            for(int i = Bait.baits.Count -1; i >= 0; i--)
            {
                Bait.baits[i].EndBait();
            }
        }
    }
}
