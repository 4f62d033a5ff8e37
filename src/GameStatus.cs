using UnityEngine;

public class GameStatus : MonoBehaviour
{




    // Start is called before the first frame update
    void Start()
    {
     

    }

    void Update()
    {

    }



}
