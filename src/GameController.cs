/*
 * Keeps game-state flags and spawn helpers reachable through a static instance and swaps the mouse
 * cursor between a default and an interaction texture. Each frame, HoverCursor casts from the
 * pointer into the physics scene and into the UI canvases under GamDataCollector's canvas to
 * decide whether anything clickable is there. The cursor changes only when that answer flips, and
 * no sooner than minChangeInterval unscaled seconds after the last change. HoveringOverClickable
 * reports the answer last applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public static GameController instance;
	public bool gamepause;
	public bool slowMo;
	public bool editMode;
	public GameObject fisu;
	public Rigidbody[] loot;

	
	public Texture2D cursorTexture;
	public Texture2D cursorTexture_Interaction;
	public CursorMode cursorMode = CursorMode.Auto;

	public bool interactiveCursor = true;
	
	[Tooltip("Minimum time between cursor changes, used to prevent flickering cursor on edges.")]
	public float minChangeInterval = 0.1f;
	[Tooltip("Used to center interaction cursor.")]
	public Vector2 interactionHotSpot = new Vector2(15.7f,10f);
	/// <summary>
	/// Starts far in the past so the first check is not throttled.
	/// </summary>
	private float lastChanged = -99f;
	/// <summary>
	/// The hover state that the current cursor texture shows.
	/// </summary>
	private bool wasHovering;
	
	void Awake() {
		instance = this;
	}

	bool canDropLoot;
	
	// Use this for initialization
	void Start ()
	{
		canDropLoot = true;
		gamepause = false;
		slowMo = false;
		editMode = false;
		Cursor.SetCursor(cursorTexture, new Vector2(cursorTexture.width/2, cursorTexture.height/2), cursorMode);
	}

	private void Update()
	{
		HoverCursor();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			
		}
		
		
	}

	private void HoverCursor()
	{
		// Unscaled time keeps the throttle working while timeScale is 0 or lowered. Example: with
		// 0.1 s, a change at 2.00 s means nothing is checked until 2.10 s.
		if (Time.unscaledTime < lastChanged + minChangeInterval)return;
		
			
			
		if (interactiveCursor)
		{
			if (cursorTexture_Interaction != null)
			{

				bool hovering = false;
				
				
				// World objects are ignored while the book or main menu is open; the UI checks
				// below still run.
				if (!BookGenerator.BookActive() && !GamDataCollector.MainMenuActive())
				{
					var _cam = Camera.main;
            
					// RaycastAll returns every hit within 999 units, not just the nearest, so a
					// clickable object behind another one still counts.
					var hits = Physics.RaycastAll(_cam.ScreenPointToRay(Input.mousePosition), 999);

					foreach (var hit in hits)
					{
						var col = hit.collider;
			
			
						var ls = col.name.ToLower();
						// Counts as clickable: a LureDropper at its drop point, a cannon, a
						// TooltipDisplayer, or any collider whose lowercased name contains "glow"
						// or "spot".
						if (col?.GetComponent<LureDropper>() != null && col.GetComponent<LureDropper>().atDropPoint ||
						    col?.GetComponent<cannon>() != null || ls.Contains("glow") || ls.Contains("spot") ||
						    col?.GetComponent<TooltipDisplayer>() != null)
						{
							hovering = true;
							break;
						}
			
					}
				}

				if (UISfx.UIHover)
				{
					hovering = true;
				}
				
				var canvasses = new List<Canvas>();
				var canvasHolder = GamDataCollector.instance?.canvas;

				// An upgrade button counts as clickable only for the blueprint whose transform is
				// the parent of CanvasRaycas's selected object.
				var activeBPs = canvasHolder.GetComponentsInChildren<Blueprint>(true);
				var upgradeActiveBP = new List<GameObject>();
				foreach (var activeBP in activeBPs)
				{
					if (CanvasRaycas.instance?.selected != null &&
					    activeBP.transform == CanvasRaycas.instance.selected.transform.parent)
					{
						upgradeActiveBP.Add(activeBP.upgradeButton);
					}
				}

				
				// Collects canvases, inactive ones included, then adds the holder's own canvas.
				canvasHolder.GetComponentsInChildren(true, canvasses);
				canvasses.Add(canvasHolder.GetComponent<Canvas>());
 
                foreach (var canvas in canvasses)
                {
                    
                    var graph = canvas.GetComponent<GraphicRaycaster>();
                    var evSys = canvas.GetComponent<EventSystem>();

                    // Only canvases carrying both a GraphicRaycaster and an EventSystem on the
                    // same object are queried.
                    if (graph != null && evSys != null)
                    {
                        var pointerEventData = new PointerEventData(evSys);
 
                        pointerEventData.position = Input.mousePosition;
 
                        List<RaycastResult> results = new List<RaycastResult>();
                        evSys.RaycastAll(pointerEventData, results);
 
                        foreach (var result in results)
                        {
                            GameObject hitObj = result.gameObject;
                            if (hitObj != null)
                            {
	                            if (hitObj.GetComponent<UnityEngine.UI.Button>() != null ||
	                                hitObj.GetComponent<MainMenuButton>() != null || upgradeActiveBP.Contains(hitObj) 
	                                || hitObj.GetComponent<Blueprint>() != null)
	                            {
		                            hovering = true;
		                            break;
	                            }
                            }
                        }
                    }
                }
				
				
				
				
				var tex = cursorTexture;
				Vector2 hotspot = new Vector2(cursorTexture.width/2, cursorTexture.height/2);

				if (hovering)
				{
					tex = cursorTexture_Interaction;
					hotspot = interactionHotSpot;
				}

				// Setting the cursor only when the state changes avoids reapplying it every frame,
				// and lastChanged moves only here.
				if (hovering != wasHovering)
				{
					Cursor.SetCursor(tex, hotspot, cursorMode);
					wasHovering = hovering;
					lastChanged = Time.unscaledTime;
				}
			}
		}
	}

	/// <summary>
	/// Returns false when no GameController exists.
	/// </summary>
	public static bool HoveringOverClickable()
	{
		if (instance != null)
			return instance.wasHovering;
		else return false;
	}

	/// <summary>
	/// Needs at least four entries in loot. Each spawns at a fixed world position, and the fourth
	/// spawns with no rotation.
	/// </summary>
	public void SpawnLoot()
	{
		Instantiate(loot[0], new Vector3(5, 5, 0),loot[0].transform.rotation);
		Instantiate(loot[1], new Vector3(10, 5, 0),loot[1].transform.rotation);
		Instantiate(loot[2], new Vector3(0, 5, 0),loot[2].transform.rotation);
		Instantiate(loot[3], new Vector3(5, 30, 0),Quaternion.identity);
	}

	public void SpawnFish()
	{
		Instantiate(fisu, new Vector3(100, 100, 100),Quaternion.identity);
	}
	
}
