/*
 * Scene-wide settings hub reached through the static instance: grouping area, jump routes and jump
 * speed tuning, plus CheckGrouping, which FishGroup runs on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMaster : MonoBehaviour {
	public static GameMaster   instance;
	[Range(10f, 50f)]
	public float       groupingDistance = 10f;
	public Transform groupPoint;
	[Range(0f,20f)]
	public float jumpOffset = 0;
	[Tooltip("The speed multipliers for jumping fish, min is used at peak of jump, max at start and end.")]
	public RangeFloat jumpAngleSpeeds = new RangeFloat(0.8f, 1.2f);
	[Tooltip("The angle in degrees required for maximum jumpAngleSpeed multiplier.")]
	public float jumpMaxSpeedAngle = 45f;

	public bool useAngleSpeedMultipliers = false;

	public int maxBaited = 10;
	
	
	
	public Transform[] routes;

	public EventList eventList;
	void             Awake() {
		instance = this;
		// groupsInAir is static and outlives any one GameMaster, so it starts empty with each new
		// one.
		FishGroup.groupsInAir.Clear();
	}

	void OnDrawGizmos() {
		if (groupPoint != null) {
			Color col = Gizmos.color;
			Gizmos.color = Color.gray;
			Gizmos.DrawWireSphere(groupPoint.position, groupingDistance);
			Gizmos.color = col;
		}
	}

	public IEnumerator CheckGrouping(FishGroup group) {
		bool allInside = false;
		// Polls every half second until every fish is within groupingDistance of groupPoint, then
		// switches the group to Jump; an empty group passes at once but still waits one interval.
		while (!allInside) {
			allInside = true;
			foreach (Fish fish in group.fishes) {
				// The Vector2 conversion drops z, so only the x and y distance counts.
				if (Vector2.Distance(groupPoint.position, fish.transform.position) > groupingDistance) {
					allInside = false;
				}
			}
			yield return new WaitForSeconds(0.5f);
		}

		group.State = FishGroup.GroupState.Jump;
	}
}
