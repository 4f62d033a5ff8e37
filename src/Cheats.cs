using UnityEngine;

public class Cheats : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
        if (MouseControl.instance != null)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                MouseControl.instance.pingerType = 1;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                MouseControl.instance.pingerType = 2;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                MouseControl.instance.pingerType = 3;
            }
        }

    }
}
