/*
 * Sweeps the text's bevel offset from -0.5 up to 0.5 at 0.3 per second, about 3.3 seconds per
 * cycle, then jumps back to -0.5. On quit the offset is set back to -0.5, so the material is left
 * at its starting value.
 */
using UnityEngine;
using TMPro;


public class FontBevel : MonoBehaviour
{
    public float bevelFloat = -0.5f;
    // Update is called once per frame
    void Update()
    {
        if (bevelFloat < 0.5f)
        {
            bevelFloat += 0.3f * Time.deltaTime;
            GetComponent<TextMeshProUGUI>().materialForRendering.SetFloat("_BevelOffset", bevelFloat);
        }
        else
        {
            bevelFloat = -0.5f;
            GetComponent<TextMeshProUGUI>().materialForRendering.SetFloat("_BevelOffset", bevelFloat);
        }
    }

    void OnApplicationQuit()
    {
        GetComponent<TextMeshProUGUI>().materialForRendering.SetFloat("_BevelOffset", -0.5f);
    }
}
