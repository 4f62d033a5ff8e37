/*
 * On Awake, finds the canvas named Main Canvas and handles every Button under it, inactive ones
 * included. Each gets a hover-sound component and a click listener that plays the click sound
 * through the audio manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISFXAdder : MonoBehaviour
{
    private void Awake()
    {
        GameObject canvas = GameObject.Find("Main Canvas");
        if(canvas != null)
        {
            Button[] buttons = canvas.GetComponentsInChildren<Button>(true);
            foreach (Button button in buttons)
            {
                button.gameObject.AddComponent<UISfx>();
                button.onClick.AddListener(ClickSound);
            }
        }
    }

    public static void ClickSound()
    {
        AudioManager.instance?.PlayOneShot(null, "event:/UI/UIClick01");
    }
}
