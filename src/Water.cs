/*
 * A trigger volume whose top sets the shared water level in Awake. Fish leaving the trigger are
 * marked out of water at once. Fish entering are marked in water only once fully below the level,
 * which a coroutine checks every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Water : MonoBehaviour
{
	public static float waterLevel = 0;

    void Awake()
    {
		Collider triggerCollider = GetComponent<Collider>();
		if (triggerCollider != null)
		{
			// The level is static, so the last Water to awaken sets it for all.
			waterLevel = triggerCollider.bounds.max.y;
		}
    }

	private void OnTriggerEnter(Collider other)
	{
		SetFishWaterState(other, true);
	}

	private void OnTriggerExit(Collider other)
	{
		SetFishWaterState(other, false);
	}

	void SetFishWaterState(Collider other, bool inWater)
	{
		Fish fish = other.GetComponent<Fish>();
		if (fish != null)
		{
			if(inWater == false)
            {
				fish.InWater = inWater;
			} else
            {
				StartCoroutine(SetWhenImmersed(other, fish));
			}
		}
	}

	public IEnumerator SetWhenImmersed(Collider other, Fish fish)
	{
		float checkInterval = 0.1f;
		while (true)
		{
			// Compares the collider's top, so a fish counts as immersed only when it is entirely
			// below waterLevel.
			if(other.bounds.max.y < waterLevel)
            {
				fish.InWater = true;
				break;
			}

			yield return new WaitForSeconds(checkInterval);
		}
	}
}
