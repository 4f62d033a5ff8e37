/*
 * Plays blip sounds as the pointer enters and leaves the element, staying silent for buttons that
 * are not interactable. The static HoverCount tracks how many elements are hovered, and UIHover is
 * true while that count is above zero. Each instance changes the count only on a real change of
 * its own hover state, so repeated enter or exit events cannot skew it. OnDisable releases the
 * hover of an element hidden under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISfx : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static bool UIHover = false;
    public static int hoverCount = 0;
    public static int HoverCount
    {
        get
        {
            return hoverCount;
        }

        set
        {
            hoverCount = value;
            UIHover = hoverCount > 0;
        }
    }

    bool isHovering = false;
    bool IsHovering
    {
        get
        {
            return isHovering;
        }

        set
        {
            // Two exits in a row decrement the count only once.
            if(isHovering != value)
            {
                if(value)
                {
                    HoverCount++;
                } else
                {
                    HoverCount--;
                }
            }

            isHovering = value;
        }
    }

    Button button;

    private void OnEnable()
    {
        button = GetComponent<Button>();
    }

    private void OnDisable()
    {
        IsHovering = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Counted before the interactable check, so disabled buttons still register as hovered UI.
        IsHovering = true;
        if(button != null && !button.interactable)
        {
            return;
        }
        AudioManager.instance?.PlayOneShot(null, "event:/UI/UIBlip01");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsHovering = false;
        if (button != null && !button.interactable)
        {
            return;
        }
        AudioManager.instance?.PlayOneShot(null, "event:/UI/UIBlip02");
    }
}
