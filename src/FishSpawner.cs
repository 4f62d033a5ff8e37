/*
 * Fills the scene with fish swarms from coroutines started on enable and stopped on disable.
 * SpawnFishes, while under maxFishCount, picks a prefab by the weights of the current
 * SpawnerProfile, places a lead fish at the left or right spawn edge and clones a swarm around it,
 * while CheckFishRanges destroys fish that stray past deSpawnDistances. The SpawnerProfile is
 * chosen from the pinger type held by GamDataCollector, so spawn rates and weights follow it. Fish
 * register themselves in Fish.allFish, which both the count and range checks read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class FishSpawner : MonoBehaviour {
	public static FishSpawner instance;

	[Tooltip("Per axel distances from the camera where fish are despawned.")]
	public                                       Vector3            deSpawnDistances  = new Vector3(100f, 100f, 100f);
	[Tooltip("How often to check for fishes outside allowed range for despawning.")]
	[Range(0.1f, 10f)]
	public float rangeCheckInterval = 5f;
	[Tooltip("Distance from center of world to spawn fish to.")]
	[Range(10f, 100f)]
	public float                                 spawnDistance     = 80f;
	public int                                   maxFishCount      = 100;
	[Range(10f, 100f)]
	public float                                 maxSwarmRadius    = 30f;

	public SpawnerProfile[] spawnerProfiles;

	public GameObject[] fishPrefabs;

	/// <summary>
	/// Handles kept so OnDisable can stop exactly these coroutines.
	/// </summary>
	Coroutine spawning, rangeChecking, rogueSpawning;

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		spawning = StartCoroutine(SpawnFishes());
		rangeChecking = StartCoroutine(CheckFishRanges());
		rogueSpawning = StartCoroutine(TrySpawnRogue());
	}

	void OnDisable() {
		StopCoroutine(spawning);
		StopCoroutine(rangeChecking);
		StopCoroutine(rogueSpawning);
	}

	IEnumerator SpawnFishes() {
		while (enabled) {
			// Checked once per swarm, so one swarm can take the count past the cap.
			if (Fish.allFish.Count < maxFishCount) {
				Spawnfish(GetRandomFishSize());
			}

			yield return new WaitForSeconds(GetSpawnerProfile().spawnRate.GetRandom());
		}
	}

	IEnumerator CheckFishRanges() {
		while (true) {
			foreach (Fish fish in Fish.allFish.ToArray()) {
				Vector3 diff = fish.transform.position;
				// Measured from the world origin per axis; exceeding any one limit despawns the
				// fish.
				if (Mathf.Abs(diff.x) > deSpawnDistances.x ||
				    Mathf.Abs(diff.y) > deSpawnDistances.y ||
				    Mathf.Abs(diff.z) > deSpawnDistances.z) Destroy(fish.gameObject);
			}

			yield return new WaitForSeconds(rangeCheckInterval);
		}
	}

	/// <summary>
	/// Weighted pick: index i wins when rand falls between the sum of weights before i and the sum
	/// through i. Weights 1 and 3 give total 4; rand 2.5 passes the first sum of 1, so index 1 is
	/// returned.
	/// </summary>
	int GetRandomFishSize() {
		float total = 0f;
		for (int i = 0; i < GetSpawnerProfile().spawnWeights.Length; i++) {
			total += GetSpawnerProfile().spawnWeights[i];
		}

		float rand     = Random.Range(0f, total);
		int   newIndex = 0;
		float current  = 0f;
		for (int i = 0; i < GetSpawnerProfile().spawnWeights.Length; i++) {
			if (current > rand) break;
			newIndex =  i;
			current  += GetSpawnerProfile().spawnWeights[i];
		}

		return newIndex;
	}

	/// <summary>
	/// Tests a box of the prefab collider's half extents at position against any Fish; with no
	/// collider on the prefab it reports no overlap.
	/// </summary>
	bool isOverlappingFish(GameObject fishPrefab, Vector3 position) {
		bool    isOverlapping = false;
		Collider col = fishPrefab.GetComponent<Collider>();
		if (col != null) {
			foreach (Collider result in Physics.OverlapBox(position, col.bounds.extents)) {
				if (result.GetComponent<Fish>() != null) {
					isOverlapping = true;
					break;
				}
			}
		}

		return isOverlapping;
	}

	GameObject[] SpawnSwarm(GameObject first, int count) {
		GameObject[] fishies    = new GameObject[count + 1];
		fishies[0] = first;
		float        minSwarmY  = -5f;
		Fish         firstFish  = first.GetComponent<Fish>();
		if (firstFish != null) {
			minSwarmY = firstFish.profile.spawnDepth.min;
		}

		// Two units of radius per extra fish up to maxSwarmRadius, so 6 extra fish give 12; the
		// circle sits one radius behind the lead fish.
		float        radius     = Mathf.Clamp(count * 2, 0f, maxSwarmRadius);
		Vector3      center     = first.transform.position - first.transform.forward * radius;
		float        lowestPoint = center.y + radius;
		// If the circle's top would rise above the lead fish's spawnDepth.min, the center is
		// lowered to match: center y -5, radius 12 and min -10 shift it by -17 to -22.
		float        updateDown  = minSwarmY - lowestPoint;
		if (updateDown < 0f) center += Vector3.up * updateDown;

		for (int i = 0; i < count; i++) {
			Vector3 position = center + (Vector3) Random.insideUnitCircle * radius;

			int tries = 100;

			// Up to 100 tries for a free spot; if all overlap, the last try is used anyway.
			for (int j = 0; j < tries; j++) {
				position = center + (Vector3) Random.insideUnitCircle * radius;
				if (!isOverlappingFish(first, position)) {
					break;
				}
			}

			GameObject fish = Instantiate(first, position, first.transform.rotation, transform);
			InitializeSpawnedFish(fish);
			fishies[i + 1] = fish;
		}

		return fishies;
	}

	private void InitializeSpawnedFish(GameObject spawnedFish) {
		Fish fish = spawnedFish.GetComponent<Fish>();
		if (fish != null) {
			fish.InitializeSpawned();
		}
	}

	/// <summary>
	/// Returns the lead fish plus any swarm, with the lead at index 0.
	/// </summary>
	GameObject[] Spawnfish(int sizeIndex) {
		Fish newFish  = fishPrefabs[sizeIndex].GetComponent<Fish>();
		FishProfile newProfile = null;
		if (newFish != null) newProfile  = newFish.profile;

		Vector3 position;
		float   dir;

		// attempt to find spawn place
		int tries = 100;
		position = Vector3.zero;
		dir      = 1f;

		for (int i = 0; i < tries; i++) {
			// Flip fish direction
			dir = Mathf.Sign(Random.Range(-1f, 1f));
			float   camExtra = ((dir) + 1f) / 2f;
			Camera.main.ViewportPointToRay(Vector3.right * camExtra);
			// Spawn distance
			float   xPos     = spawnDistance * dir;
			// Random depth
			float   yPos     = newProfile.spawnDepth.GetRandom();

			position = new Vector3(xPos, yPos, 0f);

			if (!isOverlappingFish(fishPrefabs[sizeIndex], position)) {
				break;
			}
		}

		// Spawn first fish in swarm
		GameObject fish = Instantiate(fishPrefabs[sizeIndex], position, Quaternion.LookRotation(-Vector3.right * dir), transform);
		InitializeSpawnedFish(fish);
		GameObject[] fishies    = new[] { fish };
		// Spawn and set up children
		if (newProfile != null) {
			// A rounded size n above 1 adds n clones, so the swarm holds n + 1 fish; 1 or less
			// leaves the lead alone.
			int           size      = Mathf.RoundToInt(newProfile.swarmSize.GetRandom());
			if (size > 1) {
				fishies = SpawnSwarm(fish, size);
			}
		}

		return fishies;
	}

	IEnumerator TrySpawnRogue() {
		while (true) {
			yield return new WaitForSeconds(GetSpawnerProfile().rogueSpawnRate.GetRandom());
		}
	}

	public int GetPingerLevel() {
		int pingerLevel = 0;
		if (GamDataCollector.instance != null) {
			// Pinger type 1 maps to profile 0; without a collector level 0 is used.
			pingerLevel = GamDataCollector.instance.pingerType - 1;
		}

		return pingerLevel;
	}

	public SpawnerProfile GetSpawnerProfile() {
		int pingerLevel = GetPingerLevel();
		// Example with three profiles: level -1 uses profile 0 and level 5 uses profile 2.
		if (pingerLevel >= 0 && pingerLevel < spawnerProfiles.Length) {
			return spawnerProfiles[GetPingerLevel()];
		}

		// Clamp to the nearest valid profile
		return spawnerProfiles[Mathf.Clamp(pingerLevel, 0, spawnerProfiles.Length - 1)];
	}

	private void OnDrawGizmos() {
		float rayLength = 5f;
		Vector3 rayOrigin = Vector3.right * spawnDistance;
		Gizmos.color = Color.green;
		Gizmos.DrawRay(rayOrigin, Vector3.up * rayLength);
		Gizmos.DrawRay(-rayOrigin, Vector3.up * rayLength);
		Gizmos.color = Color.red;
		Gizmos.DrawRay(Vector3.forward * deSpawnDistances.z, Vector3.up * rayLength);
		Gizmos.DrawRay(Vector3.back * deSpawnDistances.z, Vector3.up * rayLength);
		Gizmos.DrawRay(Vector3.right * deSpawnDistances.x, Vector3.up * rayLength);
		Gizmos.DrawRay(Vector3.left * deSpawnDistances.x, Vector3.up * rayLength);
		Gizmos.DrawRay(Vector3.up * deSpawnDistances.y, Vector3.up * rayLength);
		Gizmos.DrawRay(Vector3.down * deSpawnDistances.y, Vector3.up * rayLength);
		// Fish spawned past the x despawn limit would be removed by the next range check, hence
		// the warning.
		if (spawnDistance > deSpawnDistances.x) {
			Debug.Log("Despawn distance is smaller than spawnpadding, adjust spawner to fix this.");
		}
	}
}
