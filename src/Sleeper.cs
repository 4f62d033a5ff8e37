using UnityEngine;

public class Sleeper : MonoBehaviour
{
    public int _sleepMs; // How long our task duration would be
    public bool _jitter; // Jitter affects timeout
     
    private void Update()
    {
        // Blocks the main thread every frame; with jitter each stall is a random 0 to _sleepMs.
        System.Threading.Thread.Sleep(_jitter ? (int)(Random.value * _sleepMs) : _sleepMs) ;
    }
}
