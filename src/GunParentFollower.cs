using UnityEngine;

public class GunParentFollower : MonoBehaviour
{
    public GameObject gunStand;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = gunStand.transform.position;
        transform.rotation = gunStand.transform.rotation;
    }
}
