/*
 * Per-species settings asset, made from the editor's asset menu and read by Fish and FishSpawner:
 * swarm size, spawn depth and speed ranges, acceleration, turn rate and health.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishProfile", menuName = "FishProfile", order = 0)]
public class FishProfile : ScriptableObject {
	public string         fishName    = "a fish";
	[TextArea]
	public string description = "I am fish.";

	public RangeFloat swarmSize  = new RangeFloat(2f, 10f);
	public RangeFloat spawnDepth = new RangeFloat(-10f, -25f);
	public RangeFloat maxSpeed   = new RangeFloat(13f, 17f);
	public float          acceleration = 3f;
	public float          rotateSpeed = 90f;
	public float maxHealth    = 100f;
}
