/*
 * Debug keys 1 to 3 set pingerType, which BossController reads as the boss reaction level.
 */
using UnityEngine;

public class Cheats : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
        if (GamDataCollector.instance != null)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                GamDataCollector.instance.pingerType = 1;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                GamDataCollector.instance.pingerType = 2;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                GamDataCollector.instance.pingerType = 3;
            }
        }

    }
}
