using UnityEngine;
using TMPro;


public class UIManager : MonoBehaviour
{
    public TMP_FontAsset globalUIFont;
    
    public TextMeshProUGUI gameTitle;
    public TextMeshProUGUI newGame;
    public TextMeshProUGUI quit;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }


}
