/*
 * Shows and voices the captain's speech bubble, the object at child index 4, with text drawn from
 * a CaptainVoiceLines asset. Start rebuilds the asset's lists from a text resource split into
 * "#KEY" … "#END" sections. The public triggers set the bubble text, store the FMOD event path in
 * audioClip, reset textTimer, show the bubble and play the sound. Update hides the bubble once the
 * event's length has passed, or after 4 seconds when there is no event. When an order set command,
 * Update then shows a random acknowledgement in the assigned crew member's own bubble.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TMPro;

public class CaptainDialog : MonoBehaviour {
    public static CaptainDialog instance;
    public CaptainVoiceLines dialog;
    /// <summary>
    /// Seconds the bubble has been visible; every trigger resets it to zero.
    /// </summary>
    private float textTimer = 0f;

    /// <summary>
    /// FMOD event path of the current line; Update reads its length to time the bubble.
    /// </summary>
    private string audioClip = "";

    /// <summary>
    /// Set by gun and cannon orders so the crew member's reply appears when the captain's line
    /// ends; cleared once that reply is shown.
    /// </summary>
    public bool command = false;

    public GameObject crewMember;

    /// <summary>
    /// Assigned in Awake so other scripts reach the captain through instance.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    void Start() {
        command = false;
        textTimer = 0f;

        // Must run before parsing, because lines are routed to their lists through dicci.
        dialog.InitDic();

        TextAsset txt = (TextAsset) Resources.Load(dialog.voiceLines, typeof(TextAsset));

        string realText = Encoding.UTF8.GetString(txt.bytes);
        // Both line endings are split on and empty entries are kept, so blank lines inside a
        // section become empty strings in its list.
        string[] lines = realText.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);

        // The lists are emptied so that refilling does not append to lines left from an earlier
        // Start.
        dialog.INTROCUTSCENE.Clear();
        dialog.ACT1CUTSCENE.Clear();
        dialog.ACT2CUTSCENE.Clear();
        dialog.ACT3CUTSCENE.Clear();
        dialog.ACT4CUTSCENE.Clear();
        dialog.TUTORIAL1.Clear();
        dialog.TUTORIAL2.Clear();
        dialog.TUTORIAL3.Clear();
        dialog.TUTORIAL4.Clear();
        dialog.ORDERNAME.Clear();
        dialog.ORDERGUN.Clear();
        dialog.ORDERCANNON.Clear();
        dialog.ORDERTALK.Clear();
        dialog.ORDERBACK.Clear();
        dialog.LUREDROP.Clear();
        dialog.GUNLV2.Clear();
        dialog.GUNLV3.Clear();
        dialog.FADLV2.Clear();
        dialog.FADLV3.Clear();
        dialog.CANNONFIX.Clear();
        dialog.KILLBOSS.Clear();
        dialog.DEATH.Clear();

        //populate dictionary with big message
        for (int i = 0; i < lines.Length; i++) {
            // Any line containing '#' but not '#END' is taken as a header, and its key is the line
            // without its first character, e.g. "#TUTORIAL1" gives "TUTORIAL1". Lines up to the
            // next "#END" go to the matching list, and a key that dicci lacks drops its whole
            // section.
            if (lines[i].Contains("#") && !lines[i].Contains("#END")) {
                //grab key name
                string keyname = lines[i].Substring(1);
                //go a few lines down and grab text until #END
                for (int ii = i + 1; ii < lines.Length; ii++) {
                    if (lines[ii].Contains("#END")) {
                        break;
                    }
                    //add text to list
                    List<string> extractedList;
                    if (dialog.dicci.TryGetValue(keyname, out extractedList)) {
                        extractedList.Add(lines[ii]);
                    }
                }
            }
        }
    }

    void Update() {
        if (transform.GetChild(4).gameObject.activeSelf) {
            //get length for when to disable and set to 4000 in case there is no audio clip
            int length = 0;
            if (audioClip != null && audioClip.Trim() != "") {
                // getLength reports milliseconds; it is read again every frame while the bubble is
                // shown.
                FMODUnity.RuntimeManager.GetEventDescription(audioClip).getLength(out length);
            } else {
                length = 4000;
            }

            //fade out the captain's message 
            textTimer += Time.deltaTime;
            // Example: a 2500 ms event hides the bubble once textTimer passes 2.5 s.
            if (textTimer > length / 1000f) {
                if (command && crewMember != null) {
                    crewMember.transform.GetChild(4).gameObject.SetActive(true);
                    CrewDialogs.instance.canTalk = false;
                    // As used here, CrewDialogs.getAudio gives the display text at index 0 and the
                    // audio event at index 1; the sound is played only when that event is
                    // non-empty.
                    string dialogText = crewMember.GetComponent<Crew>().dialog.TAKEORDER[Random.Range(0, crewMember.GetComponent<Crew>().dialog.TAKEORDER.Count)];
                    if (CrewDialogs.getAudio(dialogText, crewMember.name)[1] != "")
                        AudioManager.instance?.PlayOneShot(gameObject, CrewDialogs.getAudio(dialogText, crewMember.name)[1]);
                    crewMember.transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, crewMember.name)[0];
                    command = false;
                }

                // Hiding the bubble also stops Update's timing until a trigger shows it again.
                transform.GetChild(4).gameObject.SetActive(false);
                textTimer = 0f;
            }
        }
    }

    public void OrderName(string name) {
        string actor = name;

        //play clip
        audioClip = "event:/VOICE/Captain/Captain_ORDERNAME_" + actor;
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_ORDERNAME_" + actor);
        //play text
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = actor + "!";
    }


    /// <summary>
    /// position picks the order: 0 gun, 1 talk, 2 cannon, 3 back. Only 0 and 2 set command. Talk
    /// takes its audio from the chosen line through getAudio, while the others use fixed events.
    /// Other values leave outputString empty. Random.Range with int bounds excludes the upper one,
    /// so each list needs at least one line.
    /// </summary>
    public void OrderTo(int position) {
        textTimer = 0f;
        string outputString = "";

        if (position == 0) {
            command = true;
            audioClip = "event:/VOICE/Captain/Captain_ORDERGUN";
            transform.GetChild(4).gameObject.SetActive(true);
            AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_ORDERGUN");

            outputString = dialog.ORDERGUN[Random.Range(0, dialog.ORDERGUN.Count)];
        } else if (position == 1) {
            outputString = dialog.ORDERTALK[Random.Range(0, dialog.ORDERTALK.Count)];

            audioClip = CrewDialogs.getAudio(outputString, "")[1];

            transform.GetChild(4).gameObject.SetActive(true);
            AudioManager.instance?.PlayOneShot(gameObject, CrewDialogs.getAudio(outputString, "")[1]);
        } else if (position == 2) {
            command = true;
            audioClip = "event:/VOICE/Captain/Captain_ORDERCANNON";
            transform.GetChild(4).gameObject.SetActive(true);
            outputString = dialog.ORDERCANNON[Random.Range(0, dialog.ORDERCANNON.Count)];
            AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_ORDERCANNON");
        } else if (position == 3) {
            audioClip = "event:/VOICE/Captain/Captain_ORDERBACK";
            transform.GetChild(4).gameObject.SetActive(true);
            AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_ORDERBACK");
            outputString = dialog.ORDERBACK[Random.Range(0, dialog.ORDERBACK.Count)];
        }
        // Text for every branch goes through getAudio index 0 rather than showing the raw line.
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(outputString, "")[0];
    }

    public void CancelOrder() {
        //play clip
        audioClip = "event:/VOICE/Captain/Captain_CANCEL";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_CANCEL");
        //play text
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = "Nevermind";
    }

    /// <summary>
    /// Death and lure lines carry their own audio: the event comes from getAudio index 1 of the
    /// chosen line, not from a fixed path.
    /// </summary>
    public void DeathDialog() {
        //play clip
        string dialogText = dialog.DEATH[Random.Range(0, dialog.DEATH.Count)];
        audioClip = CrewDialogs.getAudio(dialogText, "")[1];
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        AudioManager.instance?.PlayOneShot(gameObject, CrewDialogs.getAudio(dialogText, "")[1]);
        //play text
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
    }

    /// <summary>
    /// Pairs a fixed event path with text picked at random from the matching list; this method and
    /// the five after it differ only in event path and list.
    /// </summary>
    public void GunLv2() {
        audioClip = "event:/VOICE/Captain/Captain_GUNLV2";
        string dialogText = dialog.GUNLV2[Random.Range(0, dialog.GUNLV2.Count)];

        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_GUNLV2");
    }

    public void GunLv3() {
        audioClip = "event:/VOICE/Captain/Captain_GUNLV3";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        string dialogText = dialog.GUNLV3[Random.Range(0, dialog.GUNLV3.Count)];
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_GUNLV3");
    }

    public void FADLv2() {
        audioClip = "event:/VOICE/Captain/Captain_FADLV2";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        string dialogText = dialog.FADLV2[Random.Range(0, dialog.FADLV2.Count)];
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_FADLV2");
    }

    public void FADLv3() {
        audioClip = "event:/VOICE/Captain/Captain_FADLV3";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        string dialogText = dialog.FADLV3[Random.Range(0, dialog.FADLV3.Count)];
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_FADLV3");
    }

    public void CannonFix() {
        audioClip = "event:/VOICE/Captain/Captain_CANNONFIX";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        string dialogText = dialog.CANNONFIX[Random.Range(0, dialog.CANNONFIX.Count)];
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_CANNONFIX");
    }

    public void KillBoss() {
        audioClip = "event:/VOICE/Captain/Captain_KILLBOSS";
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        string dialogText = dialog.KILLBOSS[Random.Range(0, dialog.KILLBOSS.Count)];
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        AudioManager.instance?.PlayOneShot(gameObject, "event:/VOICE/Captain/Captain_KILLBOSS");
    }

    /// <summary>
    /// Like DeathDialog, uses the chosen line's own event, here taken from LUREDROP.
    /// </summary>
    public void LureDrop() {
        string dialogText = dialog.LUREDROP[Random.Range(0, dialog.LUREDROP.Count)];
        audioClip = CrewDialogs.getAudio(dialogText, "")[1];
        textTimer = 0f;
        transform.GetChild(4).gameObject.SetActive(true);
        //play text
        transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text = CrewDialogs.getAudio(dialogText, "")[0];
        //play clip
        AudioManager.instance?.PlayOneShot(gameObject, CrewDialogs.getAudio(dialogText, "")[1]);
    }
}
