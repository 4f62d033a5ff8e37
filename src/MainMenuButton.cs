/*
 * Main menu button: it brightens its label and plays a blip on hover, and dims it with another
 * blip on exit. Pressing it plays a click and raises buttonClickEvent. The AudioManager is found
 * by object name in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using FMODUnity;

public class MainMenuButton : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler
{
    public GameEvent buttonClickEvent; 
    AudioManager audioManager;
    TextMeshProUGUI[] childTMPs;

    private void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        childTMPs = GetComponentsInChildren<TextMeshProUGUI>();
        // Needs at least two child texts; the second one is the label whose color changes.
        childTMPs[1].color = new Color32(220, 220, 220, 255);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        childTMPs[1].color = new Color32(255, 255, 255, 255);
        audioManager.PlayOneShot(null, "event:/UI/UIBlip01");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        childTMPs[1].color = new Color32(220, 220, 220, 255);
        audioManager.PlayOneShot(null, "event:/UI/UIBlip02");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        audioManager.PlayOneShot(null, "event:/UI/UIClick01");
        buttonClickEvent.Raise();
    }
}
