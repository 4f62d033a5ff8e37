/*
 * Drives mouse-hover tooltips and outline highlights, and blinks state indicators on the door,
 * cannon, turret and lure droppers. Each frame it sphere-casts from the mouse and picks the
 * nearest TooltipDisplayer. It creates that displayer's tooltip on first hover and sets the enable
 * and disable times the displayer reads. It also moves the hover outline from the old target to
 * the new one. Highlights work by adding a material to each child MeshRenderer's shared materials
 * and removing it again. While the main menu or a cutscene is active, all of this is skipped and
 * the indicators are cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using Crest;

public class TooltipControl : MonoBehaviour
{
	public static TooltipControl instance;

	[Header("Object highlights")]
	[Tooltip("Time of hovering required to display tooltip.")]
	public float minHoverTime = 1;
	[Tooltip("Delay on disabling tooltips after hovering stopped.")]
	public float stayAfterHover;
	[Tooltip("Radius of the hovering ray in world units.")]
	public float hoverRadius = 1;
	TooltipDisplayer selectedTooltip;
	public Vector3 tooltipOffset = Vector3.up;
	public GameObject tooltipPrefab;

	public Material mouseOverMaterial;

	[Header("State indicators")]
	public Material indicatorHighlight;
	public GameObject door;
	public GameObject cannon;
	public GameObject turret;

	float flashInterval = 1;

	private void Awake()
	{
		// The last instance to awaken becomes the global one, which TooltipDisplayer reads the
		// offset from.
		instance = this;
	}

	private void Update()
	{
		if(GamDataCollector.MainMenuActive() || GamDataCollector.instance.cutSceneIsPlaying)
		{
			DisableIndicators();
			return;
		}

		if (GamDataCollector.BelranorLEDActive())
		{
			// Mathf.Repeat wraps time into 0 to 1, so the hue cycles once per second; both shared
			// materials change for every renderer that uses them.
			mouseOverMaterial.SetColor("_OutlineColor", Color.HSVToRGB(Mathf.Repeat(Time.time, 1), 1, 1));
			indicatorHighlight.SetColor("_OutlineColor", Color.HSVToRGB(Mathf.Repeat(Time.time, 1), 1, 1));
		}

		TooltipDisplayer previous = selectedTooltip;
		// 100 is the maximum cast distance.
		RaycastHit[] hits = Physics.SphereCastAll(Camera.main.ScreenPointToRay(Input.mousePosition), hoverRadius, 100);
		selectedTooltip = null;

		float nearest = 99999;
		bool collides = false;
		foreach (RaycastHit hit in hits)
		{
			TooltipDisplayer tooltip = hit.collider.GetComponent<TooltipDisplayer>();
			// Vector2.Distance drops z, so only the x/y gap between the hit point and the object's
			// pivot counts; the smallest gap wins.
			float distance = Vector2.Distance(hit.point, hit.transform.position);

			if (tooltip != null && distance < nearest)
			{
				nearest = distance;

				if(tooltip.tooltipObject == null)
				{
					// Tooltip objects are created on first hover and kept afterward, hidden when
					// not needed.
					tooltip.CreateToolTip(tooltipPrefab);
				}

				selectedTooltip = tooltip;
				collides = true;
			}
		}

		if (collides == true)
		{
			// Adding minHoverTime keeps disableTime past enableTime during a hover, so the display
			// window stays open; it is refreshed on every hovered frame.
			selectedTooltip.disableTime = Time.time + minHoverTime + stayAfterHover;
		}

		if(previous != selectedTooltip)
        {
			if(selectedTooltip != null)
            {
				// The tooltip appears only after minHoverTime of unbroken hovering: with
				// minHoverTime 1, a hover starting at time 10 shows at 11.
				selectedTooltip.enableTime = Time.time + minHoverTime;
				Highlight(selectedTooltip.gameObject, mouseOverMaterial);
			} 
			else
            {
				// This branch runs only when the hover moved onto nothing, so previous is non-null
				// here; its tooltip lingers for stayAfterHover seconds.
				previous.disableTime = Time.time + stayAfterHover;
            }

			if(previous != null)
			{
				StopHighlight(previous.gameObject, mouseOverMaterial);
			}
        }

		HighlightPositions();
	}

	int GetHighlightIndex(Material[] materials, Material indexMaterial)
	{
		// Returns the index of the first slot holding the material, or -1 if none does.
		for(int i = 0; i < materials.Length; i++)
		{
			if(materials[i] != null && materials[i].Equals(indexMaterial))
			{
				return i;
			}
		}
		return -1;
	}

	void Highlight(GameObject target, Material material)
    {
		MeshRenderer[] renderers = target.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in renderers)
		{
			int matIndex = GetHighlightIndex(renderer.sharedMaterials, material);

			// Skipped if the material is already present, so repeated calls do not stack it; null
			// slots are dropped while rebuilding the list.
			if(matIndex == -1)
			{
				List<Material> list = new List<Material>();
				for (int i = 0; i < renderer.sharedMaterials.Length; i++)
				{
					if (renderer.sharedMaterials[i] != null)
					{
						list.Add(renderer.sharedMaterials[i]);
					}
				}

				list.Add(material);

				renderer.sharedMaterials = list.ToArray();
			}
		}
	}

	void StopHighlight(GameObject target, Material material)
	{
		MeshRenderer[] renderers = target.GetComponentsInChildren<MeshRenderer>();

		foreach (MeshRenderer renderer in renderers)
		{
			int matIndex = GetHighlightIndex(renderer.sharedMaterials, material);

			if(matIndex > -1)
			{
				List<Material> list = new List<Material>();
				for (int i = 0; i < renderer.sharedMaterials.Length; i++)
				{
					// Only the first occurrence is removed, and null slots are dropped as well.
					if (i != matIndex && renderer.sharedMaterials[i] != null)
					{
						list.Add(renderer.sharedMaterials[i]);
					}
				}

				renderer.sharedMaterials = list.ToArray();
			}
		}
	}

	void HighlightPositions()
    {
		Man_SpawnControl control = Man_SpawnControl.instance;
		if (control != null)
		{
			bool steerFree = true;
			// Without a data collector the cannon counts as free; otherwise it starts from
			// cannonRepair. Alive, in-use crew at spot 0 take the steering position, and those at
			// spot 2 take the cannon.
			bool cannonFree = (GamDataCollector.instance?.cannonRepair ?? true);
			foreach (Crew member in control.activeCrew)
			{
				if(member != null && member.alive && member.inUse)
                {
					switch(member.spotti)
                    {
						case 0: steerFree = false; break;
						case 2: cannonFree = false; break;
                    }
                }
			}

			// The turret indicator follows steering alone, while the door lights when either
			// position is free.
			bool turretFree = steerFree || cannonFree;

			// This gives a phase from 0 to 1; with an interval of 1, the indicators are lit in the
			// second half of each second and cleared in the first, which makes them blink.
			if(Mathf.Repeat(Time.time, flashInterval)/ flashInterval > 0.5f)
            {
				// In state 4 the door never lights; in state 6 it lights even when both positions
				// are taken.
				if(control.state == 4)
                {
					SetIndicatorHighLight(door, false);
				} 
				else
                {
					SetIndicatorHighLight(door, (turretFree || control.state == 6));
				}
				SetIndicatorHighLight(turret, steerFree);
				SetIndicatorHighLight(cannon, cannonFree);
				foreach(LureDropper dropper in LureDropper.lureDroppers)
                {
					if(dropper != null)
                    {
						SetIndicatorHighLight(dropper.gameObject, dropper.highlight);
					}
				}
			} else
            {
				DisableIndicators();
            }
		} 
    }

	void DisableIndicators()
    {
		SetIndicatorHighLight(door, false);
		SetIndicatorHighLight(turret, false);
		SetIndicatorHighLight(cannon, false);
		foreach (LureDropper dropper in LureDropper.lureDroppers)
		{
			if (dropper != null)
			{
				SetIndicatorHighLight(dropper.gameObject, false);
			}
		}
	}

	void SetIndicatorHighLight(GameObject target, bool enabled)
    {
		if(enabled)
        {
			Highlight(target, indicatorHighlight);
		}
        else
        {
			StopHighlight(target, indicatorHighlight);
		}
    }

    private void OnDrawGizmos()
    {
		// Draws the mouse ray out to 100 units, the same length as the hover cast.
		Ray clickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Gizmos.DrawRay(clickRay.origin, clickRay.direction * 100);
    }
}
