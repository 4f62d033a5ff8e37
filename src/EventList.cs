/*
 * Asset holding the jumpStart and jumpEnd events; each asset sets the static instance when
 * enabled, so the last one loaded wins.
 */
using Valnolio;
using UnityEngine;

[CreateAssetMenu(fileName = "EventLister", menuName = "EventLister", order = 1)]
public class EventList : ScriptableObject
{
    public static EventList instance;

    public Valnolio.GameEvent jumpStart;
    public Valnolio.GameEvent jumpEnd;

    void OnEnable()
    {
        instance = this;
    }
}
