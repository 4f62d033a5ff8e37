/*
 * Asset that holds head, body and tail prefab arrays.
 */
using UnityEngine;

public class FishPieces : ScriptableObject {
	public GameObject[] headParts;
	public GameObject[] bodyParts;
	public GameObject[] tailParts;
}
