/*
 * Owns one hover tooltip for its object. CreateToolTip instantiates the prefab hidden, with this
 * object's text. Each LateUpdate afterward shows the tooltip only between the enableTime and
 * disableTime set by TooltipControl and while the object is above the ocean surface, then places
 * it above the object. A lure dropper that is away from its drop point keeps its tooltip hidden.
 */
using UnityEngine;
using TMPro;

public class TooltipDisplayer : MonoBehaviour
{ 
	internal float enableTime;
	internal float disableTime;
	public string tooltip = "This is tooltip";
	public Vector3 localOffset = Vector3.zero;

	internal GameObject tooltipObject;
	private TextMeshPro textMeshProUGUI;

	/// <summary>
	/// LateUpdate runs after every Update, so it sees this frame's final position and the times
	/// TooltipControl set this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (tooltipObject != null)
		{
			EvaluateHoverTime();
			tooltipObject.transform.position = GetTipPosition(tooltipObject);
		}
	}

	// The tooltip is a separate object; it goes with its owner.
	private void OnDestroy()
	{
		if (tooltipObject != null)
		{
			Destroy(tooltipObject);
		}
	}

	public void EvaluateHoverTime()
	{
		// Both ends of the window are inclusive.
		if (Time.time <= disableTime && Time.time >= enableTime && Crest.OceanRenderer.Instance.IsAboveWater(transform.position))
		{
			LureDropper dropper = GetComponent<LureDropper>();
			if (dropper != null && !dropper.atDropPoint)
			{
				tooltipObject.SetActive(false);
				return;
			}
			tooltipObject.SetActive(true);
		}
		else
		{
			tooltipObject.SetActive(false);
		}
	}

	public void CreateToolTip(GameObject prefab)
	{
		tooltipObject = Instantiate(prefab, GetTipPosition(gameObject), Quaternion.identity);
		textMeshProUGUI = tooltipObject.GetComponentInChildren<TextMeshPro>(true);
		if (textMeshProUGUI != null)
		{
			textMeshProUGUI.text = tooltip;
		}

		tooltipObject.SetActive(false);
	}

	Vector3 GetTipPosition(GameObject target)
	{
		// Without a collider, the tip sits at the transform plus the offset. With one, it is
		// centred on the bounds with the x and z offset and placed at the bounds' top plus the y
		// offset: a top at 2 with offset (0,1,0) gives a height of 3. localOffset is added in both
		// cases.
		Vector3 position = transform.position;
		Vector3 tipOffset = Vector3.up;
		if (TooltipControl.instance != null)
		{
			tipOffset = TooltipControl.instance.tooltipOffset;
		}
		position += tipOffset;

		Collider collider = GetComponent<Collider>();
		if (collider != null)
		{
			position = collider.bounds.center;
			position.y = collider.bounds.max.y + tipOffset.y;
			position.x += tipOffset.x;
			position.z += tipOffset.z;
		}

		position += localOffset;
		return position;
	}
}
