/*
 * Holds a crew member's raw dialog lines in one list per situation, as an asset created from the
 * Crew Text Dialog menu; CrewDialogs.getAudio parses each entry later. InitDic makes the same
 * lists reachable by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "CrewDialog", menuName = "Crew Text Dialog")]
public class CrewVoiceLines : ScriptableObject
{
    
    public List<String> ACT1 = new List<String>();
    public List<String> ACT2 = new List<String>();
    public List<String> ACT3 = new List<String>();
    public List<String> ACT4 = new List<String>();
    public List<String> GUN = new List<String>();
    public List<String> IDLE = new List<String>();
    public List<String> TAKEORDER = new List<String>();
    public List<String> DEATH = new List<String>();

    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map stays empty until InitDic fills it
    /// at runtime.
    /// </summary>
    public Dictionary<String, List<string>> dicci = new Dictionary<string, List<string>>();

    public string voiceLines;
    
    public void InitDic()
    {
        // Clearing first lets InitDic be called again, since Dictionary.Add throws on a key
        // already present. The map holds the list objects themselves, so changes made through it
        // show up in the fields.
        dicci.Clear();
        
        dicci.Add("ACT1", ACT1);
        dicci.Add("ACT2", ACT2);
        dicci.Add("ACT3", ACT3);
        dicci.Add("ACT4", ACT4);
        dicci.Add("GUN", GUN);
        dicci.Add("IDLE", IDLE);
        dicci.Add("TAKEORDER", TAKEORDER);
        dicci.Add("DEATH", DEATH);

    }
}
