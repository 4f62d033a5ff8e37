/*
 * ScriptableObject asset holding the captain's dialogue lines, one list per section, plus the name
 * of the text resource they are read from. CaptainDialog clears and refills these lists at start
 * and uses dicci to route each section of that text to its list by key name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CaptainDialog", menuName = "Captain Text Dialog")]
public class CaptainVoiceLines : ScriptableObject {
    /// <summary>
    /// Resource path that CaptainDialog passes to Resources.Load to find the text asset.
    /// </summary>
    public string voiceLines;

    public List<string> INTROCUTSCENE = new List<string>();
    public List<string> ACT1CUTSCENE = new List<string>();
    public List<string> ACT2CUTSCENE = new List<string>();
    public List<string> ACT3CUTSCENE = new List<string>();
    public List<string> ACT4CUTSCENE = new List<string>();
    public List<string> TUTORIAL1 = new List<string>();
    public List<string> TUTORIAL2 = new List<string>();
    public List<string> TUTORIAL3 = new List<string>();
    public List<string> TUTORIAL4 = new List<string>();
    public List<string> ORDERNAME = new List<string>();
    public List<string> ORDERGUN = new List<string>();
    public List<string> ORDERCANNON = new List<string>();
    public List<string> ORDERTALK = new List<string>();
    public List<string> ORDERBACK = new List<string>();
    //random
    public List<string> LUREDROP = new List<string>();
    public List<string> GUNLV2 = new List<string>();
    public List<string> GUNLV3 = new List<string>();
    public List<string> FADLV2 = new List<string>();
    public List<string> FADLV3 = new List<string>();
    public List<string> CANNONFIX = new List<string>();
    public List<string> KILLBOSS = new List<string>();
    public List<string> DEATH = new List<string>();

    /// <summary>
    /// Maps each section key, spelled exactly as in the text file's header lines, to the same list
    /// instance as the field, so adding through it fills the field. Unity does not serialize
    /// dictionaries, so it stays empty until InitDic runs.
    /// </summary>
    public Dictionary<string, List<string>> dicci = new Dictionary<string, List<string>>();

    public void InitDic() {
        // Clearing first lets InitDic run more than once without Add throwing on a duplicate key.
        dicci.Clear();

        dicci.Add("INTROCUTSCENE", INTROCUTSCENE);
        dicci.Add("ACT1CUTSCENE", ACT1CUTSCENE);
        dicci.Add("ACT2CUTSCENE", ACT2CUTSCENE);
        dicci.Add("ACT3CUTSCENE", ACT3CUTSCENE);
        dicci.Add("ACT4CUTSCENE", ACT4CUTSCENE);
        dicci.Add("TUTORIAL1", TUTORIAL1);
        dicci.Add("TUTORIAL2", TUTORIAL2);
        dicci.Add("TUTORIAL3", TUTORIAL3);
        dicci.Add("TUTORIAL4", TUTORIAL4);
        dicci.Add("ORDERNAME", ORDERNAME);
        dicci.Add("ORDERGUN", ORDERGUN);
        dicci.Add("ORDERCANNON", ORDERCANNON);
        dicci.Add("ORDERTALK", ORDERTALK);
        dicci.Add("ORDERBACK", ORDERBACK);
        dicci.Add("LUREDROP", LUREDROP);
        dicci.Add("GUNLV2", GUNLV2);
        dicci.Add("GUNLV3", GUNLV3);
        dicci.Add("FADLV2", FADLV2);
        dicci.Add("FADLV3", FADLV3);
        dicci.Add("CANNONFIX", CANNONFIX);
        dicci.Add("KILLBOSS", KILLBOSS);
        dicci.Add("DEATH", DEATH);
    }
}
