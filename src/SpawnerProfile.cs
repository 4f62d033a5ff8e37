/*
 * An asset created from the editor menu that bundles spawn-rate ranges and per-rarity spawn
 * weights for a spawner to read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnerProfile", menuName = "SpawnerProfile")]
public class SpawnerProfile : ScriptableObject
{
    public RangeFloat spawnRate = new RangeFloat(1f, 5f);
    public RangeFloat rogueSpawnRate = new RangeFloat(50f, 150f);

    /// <summary>
    /// The range applies to each element in the inspector, so each of the three weights stays
    /// within 0 to 100.
    /// </summary>
    [Range(0f, 100f), Tooltip("Likeliness of a spawn being of each rarity.")]
    public float[] spawnWeights = new float[3];
}
