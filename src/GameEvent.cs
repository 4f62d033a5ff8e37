/*
 * An event asset that holds its listeners and calls each one when raised.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "GameEvent", menuName = "GameEvent",order = 1)]
public class GameEvent : ScriptableObject
{
    List<GameEventListener> listeners = new List<GameEventListener>();
    public string description;

    public void Raise()
    {
        // Walking backward lets a listener unregister during its response without another being
        // skipped.
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            Debug.Log("Event raised for: " + listeners[i]);
            listeners[i].OnEventRaised();
        }
    }

    public void RegisterListener(GameEventListener listener)
    {
        // Duplicates are allowed; a listener added twice is called twice, and Remove takes out one
        // entry.
        listeners.Add(listener);
    }

    public void UnregisterListener(GameEventListener listener)
    {
        listeners.Remove(listener);
    }
}
