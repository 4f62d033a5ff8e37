/*
 * Keeps a TextMeshPro label and its backing plane fitted to the text. Update picks an offset of
 * 0.5 only when the grandparent has a Crew whose spotti is 1, and -0.5 otherwise. LateUpdate
 * places both the label and the plane at half the text height plus that offset, and scales the
 * plane to the text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextAutoScale : MonoBehaviour
{
    float height = .5f;
    public GameObject plane;
    // Start is called before the first frame update
    void Start()
    {

    }

    private void Awake() {
        LateUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.parent?.parent?.GetComponent<Crew>() != null && transform.parent.parent.GetComponent<Crew>().spotti != 1)
        {
            height = -.5f;
        }
        else
        {
            if (transform.parent?.parent?.GetComponent<Crew>() != null && transform.parent.parent.GetComponent<Crew>().spotti == 1)
            {
                height = .5f;
            }
            else
            {
                height = -.5f;
            }
        }

    }

    private void LateUpdate()
    {
        // Switching the fitter away from PreferredSize and back makes it refit before the bounds
        // are read.
        gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        Bounds b = GetComponent<TextMeshPro>().bounds;

        transform.localPosition = new Vector3(transform.localPosition.x, b.extents.y + height, transform.localPosition.z);

        // Plane depth is the text height divided by 8, with a floor of 0.1: text 0.4 high gives
        // 0.05, which is raised to 0.1.
        float length = b.size.y / 8f;
        if(length < .1)
        {
            length = .1f;
        }

        plane.transform.localPosition = new Vector3(plane.transform.localPosition.x, b.extents.y + height, plane.transform.localPosition.z);
        plane.transform.localScale = new Vector3(b.size.x/8, 1, length);
    }
}
