/*
 * Makes a help image 10 percent larger on hover, from a scale of 0.5 to 0.55, and returns it to
 * 0.5 when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]

public class HelpImage : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Mouse Over Help Image");
        GetComponent<RectTransform>().localScale = new Vector3(0.55f, 0.55f, 1f);
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("Mouse Exit Help Image");
        GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1f);
    }
}
