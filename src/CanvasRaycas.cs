/*
 * Handles mouse clicks on world-space upgrade UI. On press it raycasts the canvas's graphics and
 * swaps which "CanvasUnselected" marker is hidden. On release of a press that began on an
 * "UpgradeRepair" element, it asks the GamDataCollector object to upgrade that element's parent.
 * Start scans every active scene object once to find that collector, hide the repair blueprints
 * and pick the first selected marker. Update then keeps playing the upgrade animation on the
 * selected marker's parent while its Blueprint reports canUpgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class CanvasRaycas : MonoBehaviour {
    public static CanvasRaycas instance;

    GraphicRaycaster m_Raycaster;
    PointerEventData m_PointerEventData;
    EventSystem m_EventSystem;

    public GameObject mouseControl;
    public GameObject UIObject;
    /// <summary>
    /// Marker that is currently hidden; its parent must carry a Blueprint and an Animator, because
    /// Update reads both every frame.
    /// </summary>
    public GameObject selected;

    public bool startUpgrade;
    private void Awake() {
        instance = this;
    }
    void Start() {
        startUpgrade = false;
        m_Raycaster = GetComponent<GraphicRaycaster>();
        m_EventSystem = GetComponent<EventSystem>();

        GameObject[] go = GameObject.FindObjectsOfType<GameObject>();

        for (int i = 0; i < go.Length; i++) {
            if (go[i].GetComponent<GamDataCollector>() != null)
                mouseControl = go[i].gameObject;
            if (go[i].GetComponent<Blueprint>() != null) {
                if (go[i].gameObject.name.Contains("EngineRepair") || go[i].gameObject.name.Contains("CannonRepair") || go[i].gameObject.name.Contains("LightRepair")) {
                    go[i].gameObject.SetActive(false);
                }
            } else if (go[i].name.Contains("CanvasUnselected") && !startUpgrade) {
                selected = go[i].gameObject;
                Debug.Log(selected.transform.parent);
                selected.SetActive(false);
                startUpgrade = true;
            }
        }
    }

    void Update() {
        //set upgrade anim
        if (selected != null && selected.transform.parent.GetComponent<Blueprint>().canUpgrade) {
            selected.transform.parent.GetComponent<Animator>().Play("UpgradeAnimation");
        }
        if (Input.GetKeyDown(KeyCode.Mouse0)) {
            m_PointerEventData = new PointerEventData(m_EventSystem);
            m_PointerEventData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();

            m_Raycaster.Raycast(m_PointerEventData, results);

            // Stops at the first hit that names a marker or an upgrade button; hits matching
            // neither clear UIObject and the scan goes on.
            foreach (RaycastResult result in results) {
                if (result.gameObject.name.Contains("CanvasUnselected")) {
                    if (selected != null) {
                        selected.transform.parent.GetComponent<Animator>().Play("UIIdle");
                        selected.SetActive(true);
                    }
                    selected = result.gameObject;
                    selected.SetActive(false);
                    break;
                } else if (result.gameObject.name.Contains("UpgradeRepair")) {
                    UIObject = result.gameObject;
                    break;
                } else {
                    UIObject = null;
                    continue;
                }
            }
        }

        // The upgrade runs on release, and only if the press stored a button; UIObject is cleared
        // either way, so each press upgrades at most once.
        if (Input.GetKeyUp(KeyCode.Mouse0)) {
            if (UIObject != null && UIObject.gameObject.name.Contains("UpgradeRepair"))
                mouseControl.GetComponent<GamDataCollector>().UpgradeWeapon(UIObject.transform.parent.name, UIObject.transform.parent.gameObject);
            UIObject = null;
        }

    }
}
