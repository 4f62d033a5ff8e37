/*
 * An event asset: listeners subscribe to it, and Invoke calls each one, doing nothing when none
 * are subscribed.
 */
using System;
using UnityEngine;

namespace Valnolio {
	[CreateAssetMenu(fileName = "GameEvent", menuName = "Valnolio/GameEvent", order = 1)]
	public class GameEvent : ScriptableObject {
		public event Action listeners;

		public void Invoke() {
			listeners?.Invoke();
		}
	}
}
