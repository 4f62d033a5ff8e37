using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class CloudSystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
