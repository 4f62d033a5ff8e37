using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Rendering;
using Crest;


public class MainMenu : MonoBehaviour
{

    public GameObject mmNewGame;
    public GameObject mmQuit;
    public GameObject mmCredits;
    public GameObject mmContinue;
    // Use this for initialization
    void Start()
    {


    }
    // Update is called once per frame
    void Update()
    { 
    }

  
}
