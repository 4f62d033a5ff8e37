/*
 * Holds the fish drawn to one bait and moves them through the Bait, Group and Jump states. Setting
 * State starts each stage's work as coroutines on GameMaster.instance, since this class is not a
 * component: Group marks every fish baited and runs GameMaster.CheckGrouping, which in turn sets
 * Jump. Jump releases the fish one at a time with OrderedRelease and watches them with
 * CheckJumpState. The static groupsInAir list is shared by all groups, so jump start and end
 * events describe the whole game rather than one group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishGroup {
	public List<Fish> fishes = new List<Fish>();

	public Bait bait;

	public static List<FishGroup> groupsInAir = new List<FishGroup>();

	public enum GroupState {
		Bait,
		Group,
		Jump
	}

	GroupState state;

	/// <summary>
	/// The side effects run before the new value is stored; assigning Bait only stores it, and
	/// assigning Group or Jump again starts their coroutines again.
	/// </summary>
	public GroupState State {
		get { return state; }
		set {
			GameMaster instance = GameMaster.instance;
			switch (value) {
				case GroupState.Group:
					foreach (Fish f in fishes) {
						Material[] materials = f.transform.GetChild(0).GetComponent<Renderer>().materials;
						// Gives the second material of the first child a red emission to mark a
						// baited fish.
						materials[1].SetColor("_EmissionColor", Color.red * 2f);
						f.transform.GetChild(0).GetComponent<Renderer>().materials = materials;

						f.baited = true;
					}

					instance.StartCoroutine(instance.CheckGrouping(this));
					break;
				case GroupState.Jump:
					instance.StartCoroutine(OrderedRelease());
					instance.StartCoroutine(CheckJumpState());
					break;
			}

			state = value;
		}
	}

	public IEnumerator CheckJumpState() {
		float checkInterval = 0.2f;
		while (true) {
			// Sampled before this group updates the shared list, so an event fires only when this
			// check changes whether any group is airborne.
			bool wasJumping     = groupsInAir.Count != 0;
			bool wentBackInside = true;
			foreach (Fish fish in fishes) {
				// Skip non-started fish
				if (!fish.OnBezier) continue;

				// A living fish out of the water keeps the group in the air
				if (!fish.InWater) {
					droploot dl = fish.GetComponent<droploot>();
					if (dl != null && dl.HP > 0) {
						wentBackInside = false;
					}
				}
			}

			if (wentBackInside) groupsInAir.Remove(this);
			else if (!groupsInAir.Contains(this)) groupsInAir.Add(this);

			bool isJumping = groupsInAir.Count != 0;
			
			if (wasJumping) {
				// No groups jumping -> set to not jumping
				if (!isJumping) {
					GameMaster.instance.eventList.jumpEnd.Invoke();
				}
			} else {
				// A group is jumping, set to jumping
				if (isJumping) {
					GameMaster.instance.eventList.jumpStart.Invoke();
				}
			}
			
			// With no fish left, the pass above has already removed the group from groupsInAir
			// before the loop ends.
			if (fishes.Count < 1) break;
			yield return new WaitForSeconds(checkInterval);
		}
	}

	/// <summary>
	/// Releases fish one at a time in order of when each would be fully airborne, spacing them so
	/// one fish's body length plus GameMaster.jumpOffset passes before the next.
	/// </summary>
	IEnumerator OrderedRelease() {
		Debug.Log("Started ordered release.");
		float         checkInterval = 0.2f;
		List<Fish> notJumping   = new List<Fish>();
		notJumping.AddRange(fishes);
		float nextAvailableJump = Time.time;

		while (notJumping.Count > 0) {
			float       closestJumpTime = 999999f;
			Fish closestJumpFish = null;
			foreach (Fish f in notJumping.ToArray()) {
				// Curves are re-rolled on each pass, so a waiting fish may get another route next
				// time.
				f.CreateRunUpBezier(f.GetRandomJump());
				// Example: with run-up 30, jump 40 and speed 15, the fish is airborne 2 + 1.33
				// seconds from now.
				float runUpTime = Time.time + f.GetRunUpBezier().length / f.maxSpeed;
				float runDownTime = f.GetJumpBezier().length / 2f / f.maxSpeed;
				runUpTime += runDownTime;

				// Determine the jump time to the point when fish is fully in air
				if (runUpTime >= nextAvailableJump &&
				    runUpTime < closestJumpTime) {
					closestJumpTime = runUpTime;
					closestJumpFish = f;
				}
			}

			if (closestJumpFish != null) {
				closestJumpFish.grouped = true;
				notJumping.Remove(closestJumpFish);
				// There is no wait after a release, so several fish can go in one frame when their
				// slots allow.
				nextAvailableJump = closestJumpTime + GetFishTime(closestJumpFish);
				Rigidbody rb = closestJumpFish.GetComponent<Rigidbody>();
				if (rb != null) rb.isKinematic = true;
			} else {
				// Waits only when no remaining fish fits at or after nextAvailableJump.
				yield return new WaitForSeconds(checkInterval);
			}
		}
	}

	/// <summary>
	/// Example: box width 2 at world scale 1.5 with offset 0 and speed 15 gives 0.2 seconds;
	/// without a BoxCollider the gap is 1 second.
	/// </summary>
	float GetFishTime(Fish fish) {
		BoxCollider col = fish.GetComponentInChildren<BoxCollider>();
		if (col != null) {
			return (col.size.x * col.transform.lossyScale.x + GameMaster.instance.jumpOffset) / fish.maxSpeed;
		}

		return 1f;
	}
}
