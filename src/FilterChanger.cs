/*
 * Each frame tests whether this object is below the Crest water level, taken as 0 without an
 * ocean, and only when that flips does it toggle the audio filter and pinger.
 */
using UnityEngine;

public class FilterChanger : MonoBehaviour {
	internal       bool  underWater;
	public float pingerInterval = 3f;
	void             Update() {
		float waterLevel = Crest.OceanRenderer.Instance?.GetWaterLevel(transform.position) ?? 0f;
		bool  uw         = transform.position.y < waterLevel;

		if (uw != underWater) {
			AudioManager.instance?.SetAudioFilter(uw);
			AudioManager.instance?.SetPinger(uw);
			underWater = uw;
		}
	}

	/// <summary>
	/// False when there is no main camera or it lacks this component.
	/// </summary>
	public static bool MainCamUnderWater() => Camera.main?.GetComponent<FilterChanger>() is var filter && filter != null && filter.underWater;
}
