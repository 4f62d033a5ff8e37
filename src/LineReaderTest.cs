using System.IO;
using UnityEngine;

public class LineReaderTest : MonoBehaviour
{
    
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        string[] lines = File.ReadAllLines("Assets/Seldefen/Dialogs.txt");
        Debug.Log(lines[Random.Range(0,lines.Length)]);
    }
}
