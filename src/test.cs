using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class test : MonoBehaviour
{
    EventInstance oceanCalm;

    // Start is called before the first frame update
    void Start()
    {
        oceanCalm = RuntimeManager.CreateInstance("event:/SFX/Environment/Ocean01");
    }

}
