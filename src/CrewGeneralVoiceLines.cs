using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "GeneralCrewDialog", menuName = "General Crew Text Dialog")]
public class CrewGeneralVoiceLines : MonoBehaviour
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
