/*
 * Forwards a GameEvent's listeners to this object's UnityEvent, subscribing on enable and
 * unsubscribing on disable.
 */
using UnityEngine;
using Valnolio;
using UnityEngine.Events;
public class EventListener : MonoBehaviour {
	public Valnolio.GameEvent       listenTo;
	public          UnityEvent response;
	void OnEnable() {
		listenTo.listeners += response.Invoke;
	}

	void OnDisable() {
		listenTo.listeners -= response.Invoke;
	}
}
