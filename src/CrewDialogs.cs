/*
 * Shows crew speech bubbles. A crew member is picked at random from scene objects that carry Crew
 * and whose spotti is not 1. A line from that member's dialog lists is written into the
 * TextMeshPro under child 4, the child is activated, and the line's FMOD event is played through
 * AudioManager. Update fires GUN lines once per stretch of airborne fish groups, and in cheat mode
 * it also fires GUN lines on S and IDLE lines on I; DeathDialogs and ActDialogs are called from
 * outside. Update also times each bubble by its event's length and keeps canTalk false meanwhile.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CrewDialogs : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the component that woke last is the one reached through it.
    /// </summary>
    public static CrewDialogs instance;
    /// <summary>
    /// Rebuilt from scratch on every pick, so crew spawned or removed since the last line are taken
    /// into account.
    /// </summary>
    public List<GameObject> crewMembers = new List<GameObject>();
    /// <summary>
    /// The crew object whose child 4 bubble the ordinary paths are showing; act lines use actTalker
    /// instead.
    /// </summary>
    public GameObject talkingMember;
    private Crew talkingMemberScript;

    /// <summary>
    /// FMOD event path of the latest line. Update reads it for both bubble timers, so ActDialogs
    /// and the ordinary paths overwrite each other's value.
    /// </summary>
    string audioClip = "";
    string audioClipAct = "";
    private GameObject actTalker;
    string actDialogString = "";
    
    /// <summary>
    /// Both timers count seconds and are compared with event lengths that FMOD reports in
    /// milliseconds.
    /// </summary>
    private float textTimer;
    private float actDialogTimer;

    /// <summary>
    /// Cleared while a bubble or act line is running. It blocks the airborne-fish and cheat-key
    /// triggers, but DeathDialogs and ActDialogs do not check it.
    /// </summary>
    public bool canTalk = true;
    public bool actDialog;
    /// <summary>
    /// Set by ActDialogs and cleared once the act audio has played, so the event starts once while
    /// the bubble stays up.
    /// </summary>
    private bool playActAudio;
    /// <summary>
    /// Lets the GUN line fire once per airborne period: it is cleared after a trigger and set again
    /// only when no fish group is in the air.
    /// </summary>
    private bool sayShoot;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        playActAudio = false;
        sayShoot = true;
        
        actDialog = false;
        actDialogTimer = 0;
        
        textTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {

        // Because && binds tighter than ||, this is either the S cheat key with canTalk, or fish
        // in the air with sayShoot and canTalk.
        if ((DebugBinds.instance.cheatMode && Input.GetKeyDown(KeyCode.S) && canTalk ) || FishGroup.groupsInAir.Count > 0 && sayShoot && canTalk)
        {
            
            // The previous bubble is hidden and its timer reset before a new speaker is chosen.
            if (talkingMember != null && talkingMember.transform.GetChild(4).gameObject.activeSelf)
            {
                talkingMember.transform.GetChild(4).gameObject.SetActive(false);
                textTimer = 0f;
                
            }
            

            talkingMember = null;
            talkingMemberScript = null;
        
            crewMembers.Clear();
            // FindObjectsOfType scans every active object in the scene, so this cost is paid on
            // each trigger rather than each frame.
            var allGo = FindObjectsOfType<GameObject>();
            foreach(var go in allGo)
            {
                if (go.GetComponent<Crew>() != null)
                {
                    if (go.GetComponent<Crew>().spotti != 1)
                    {
                        crewMembers.Add(go);
                    }
                }
            }

            // With no eligible crew nothing is shown, yet sayShoot is still cleared below.
            if (crewMembers.Count > 0)
            {
                int i = UnityEngine.Random.Range(0, crewMembers.Count);
        
                talkingMember = crewMembers[i];
                talkingMemberScript = talkingMember.GetComponent<Crew>();

                // GUN must hold at least one line, because Random.Range(0, 0) returns 0 and
                // indexing an empty list throws.
                string dialogText = talkingMemberScript.dialog.GUN[UnityEngine.Random.Range(0, talkingMemberScript.dialog.GUN.Count)];
        
                // getAudio has no side effects, so its three calls with the same arguments yield
                // the same text and path.
                audioClip = getAudio(dialogText, talkingMember.name)[1];
                // The bubble is activated before the text lookup because GetComponentInChildren
                // without an argument skips inactive objects.
                talkingMember.transform.GetChild(4).gameObject.SetActive(true);
                AudioManager.instance?.PlayOneShot(gameObject, getAudio(dialogText, talkingMember.name)[1]);
                talkingMember.transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text =
                    (getAudio(dialogText, talkingMember.name)[0]);
            }
            
            sayShoot = false;
        }
        else if (FishGroup.groupsInAir.Count == 0)
        {
            sayShoot = true;

        }

        
        
        // Same flow as the GUN trigger, but it draws from IDLE and leaves sayShoot untouched.
        if (DebugBinds.instance.cheatMode && Input.GetKeyDown(KeyCode.I) && canTalk)
        {
            
            if (talkingMember != null && talkingMember.transform.GetChild(4).gameObject.activeSelf)
            {
                talkingMember.transform.GetChild(4).gameObject.SetActive(false);
                textTimer = 0f;
                
            }
            

            talkingMember = null;
            talkingMemberScript = null;
        
            crewMembers.Clear();
            var allGo = FindObjectsOfType<GameObject>();
            foreach(var go in allGo)
            {
                if (go.GetComponent<Crew>() != null)
                {
                    if (go.GetComponent<Crew>().spotti != 1)
                    {
                        crewMembers.Add(go);
                    }
                }
            }

            if (crewMembers.Count > 0)
            {
                int i = UnityEngine.Random.Range(0, crewMembers.Count);
        
                talkingMember = crewMembers[i];
                talkingMemberScript = talkingMember.GetComponent<Crew>();

                string dialogText = talkingMemberScript.dialog.IDLE[UnityEngine.Random.Range(0, talkingMemberScript.dialog.IDLE.Count)];
        
                audioClip = getAudio(dialogText, talkingMember.name)[1];
                talkingMember.transform.GetChild(4).gameObject.SetActive(true);
                AudioManager.instance?.PlayOneShot(gameObject, getAudio(dialogText, talkingMember.name)[1]);
                talkingMember.transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text =
                    (getAudio(dialogText, talkingMember.name)[0]);
            }
            
        }

        // Runs every frame while an ordinary bubble is visible. Example: a 2500 ms event keeps the
        // bubble up until textTimer passes 2.5 s, then the bubble is hidden and canTalk restored.
        if (talkingMember != null && talkingMember.transform.GetChild(4).gameObject.activeSelf )
        {
            canTalk = false;
            int length = 0;

            if (audioClip.Trim() == "" || audioClip == null)
            {
                // Lines without an event path stay on screen for a fixed 4000 ms.
                length = 4000;
            }
            else
            {
                RuntimeManager.GetEventDescription(audioClip).getLength(out length);

            }

            textTimer += Time.deltaTime;
            if (textTimer > length / 1000f)
            {
                canTalk = true;
                talkingMember.transform.GetChild(4).gameObject.SetActive(false);
                textTimer = 0f;
            
            }
        }

        // Act timeline: the bubble is shown while the timer is within the event length and hidden
        // after it, and two seconds later the talker is sent back. Example: a 3000 ms event gives
        // a bubble from 0 to 3 s, silence from 3 to 5 s, and the walk-back after 5 s.
        if (actDialog)
        {
            canTalk = false;
            int length = 0;

            if (audioClip.Trim() == "" || audioClip == null)
            {
                length = 4000;
            }
            else
            {
                RuntimeManager.GetEventDescription(audioClip).getLength(out length);

            }

            actDialogTimer += Time.deltaTime;
            if (actDialogTimer <= length / 1000f)
            {
                // Activated on every frame of the window, since ActDialogs only writes the text.
                actTalker.transform.GetChild(4).gameObject.SetActive(true);
                if (playActAudio)
                {
                    // No member name is passed, so any "(name)" tag in an act line becomes empty.
                    AudioManager.instance?.PlayOneShot(gameObject, getAudio(actDialogString)[1]);
                    playActAudio = false;
                }

            }
            else if (actDialogTimer > length / 1000f)
            {
                actTalker.transform.GetChild(4).gameObject.SetActive(false);    
            }

            // Runs once, because actDialog is cleared in the same block.
            if (actDialogTimer > length / 1000f + 2)
            {
                canTalk = true;
                actTalker.GetComponent<Animator>().SetBool("IsRunning", true);
                // The coroutine is started on Man_SpawnControl's instance, so it runs on that
                // component rather than this one.
                Man_SpawnControl.instance.StartCoroutine(Man_SpawnControl.instance.WalkBackToShip(1, actTalker));
                actDialog = false;
            }
        
            
        }

    }

    /// <summary>
    /// Picks a random line from the list for GamDataCollector's current act (1 to 4) and prepares
    /// the act bubble that Update then times. For any other act number no flag or talker is set,
    /// yet the text and clip steps at the end still run on the previous actDialogString and
    /// actTalker.
    /// </summary>
    public void ActDialogs(GameObject crewMember, Crew crewScript)
    {
        if (GamDataCollector.instance.currentAct == 1)
        {
            instance.actDialog = true;
            playActAudio = true;
            actTalker = crewMember;
            actDialogTimer = 0;
            actDialogString = crewScript.dialog.ACT1[UnityEngine.Random.Range(0, crewScript.dialog.ACT1.Count)];

        } else if (GamDataCollector.instance.currentAct == 2)
        {
            instance.actDialog = true;
            playActAudio = true;
            actTalker = crewMember;
            actDialogTimer = 0;
            actDialogString = crewScript.dialog.ACT2[UnityEngine.Random.Range(0, crewScript.dialog.ACT2.Count)];

        } else if (GamDataCollector.instance.currentAct == 3)
        {
            instance.actDialog = true;
            playActAudio = true;
            actTalker = crewMember;
            actDialogTimer = 0;
            actDialogString = crewScript.dialog.ACT3[UnityEngine.Random.Range(0, crewScript.dialog.ACT3.Count)];

        } else if (GamDataCollector.instance.currentAct == 4)
        {
            instance.actDialog = true;
            playActAudio = true;
            actTalker = crewMember;
            actDialogTimer = 0;
            actDialogString = crewScript.dialog.ACT4[UnityEngine.Random.Range(0, crewScript.dialog.ACT4.Count)];
        }
        
        // Sets the clip whose length Update's act timer measures.
        audioClip = getAudio(actDialogString)[1];
        // Passing true finds the TextMeshPro while the bubble is still inactive; Update activates
        // the bubble afterwards.
        actTalker.transform.GetChild(4).GetComponentInChildren<TextMeshPro>(true).text =
            (getAudio(actDialogString)[0]);
    }

   

    /// <summary>
    /// Interrupts any ordinary bubble and has a random living crew member speak a DEATH line. The
    /// name filled in is deathMember's, not the speaker's. Update's bubble timer hides the line
    /// afterwards.
    /// </summary>
    public void DeathDialogs(string deathMember)
    {
        if (talkingMember != null && talkingMember.transform.GetChild(4).gameObject.activeSelf)
        {
            talkingMember.transform.GetChild(4).gameObject.SetActive(false);
            textTimer = 0f;
                
        }
            

        talkingMember = null;
        talkingMemberScript = null;
        
        crewMembers.Clear();
        var allGo = FindObjectsOfType<GameObject>();
        foreach(var go in allGo)
        {
            if (go.GetComponent<Crew>() != null)
            {
                // Unlike the GUN and IDLE picks, this one also excludes crew whose alive flag is
                // false.
                if (go.GetComponent<Crew>().spotti != 1 && go.GetComponent<Crew>().alive)
                {
                    crewMembers.Add(go);
                }
            }
        }

        if (crewMembers.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, crewMembers.Count);
        
            talkingMember = crewMembers[i];
            talkingMemberScript = talkingMember.GetComponent<Crew>();
            
            talkingMember.transform.GetChild(4).gameObject.SetActive(true);

            string dialogText = talkingMemberScript.dialog.DEATH[UnityEngine.Random.Range(0, talkingMemberScript.dialog.DEATH.Count)];
            audioClip = getAudio(dialogText, deathMember)[1];
            AudioManager.instance?.PlayOneShot(gameObject, getAudio(dialogText, deathMember)[1]);
            talkingMember.transform.GetChild(4).GetComponentInChildren<TextMeshPro>().text =
                (getAudio(dialogText, deathMember)[0]);
        }
        
        
    }

    

    /// <summary>
    /// Fills "(name)", strips mood tags and splits on '&gt;' into display text and event path; with
    /// no '&gt;' the path is "". Example: "(sad)Farewell, (name).&gt;event:/VO/Line" with
    /// memberName "Mate" gives "Farewell, Mate." and "event:/VO/Line".
    /// </summary>
    public static List<string> getAudio(string dialogText, string memberName = "")
    {

        List<string> audioAndLineInfo = new List<string>();
        
        if (dialogText.Contains("(name)"))
        {
            dialogText = dialogText.Replace("(name)", memberName);
        }

        // Mood tags are removed without touching nearby spaces, so a tag followed by a space
        // leaves that space in the text.
        if (dialogText.Contains("(angry)"))
        {
            dialogText = dialogText.Replace("(angry)", "");
        }
        
        if (dialogText.Contains("(normal)"))
        {
            dialogText = dialogText.Replace("(normal)", "");
        }
        
        if (dialogText.Contains("(sad)"))
        {
            dialogText = dialogText.Replace("(sad)", "");
        }

        // Only the first two pieces are kept, so any text after a second '>' is dropped.
        if (dialogText.Contains(">"))
        {
            audioAndLineInfo.Add(dialogText.Split('>')[0]);
            audioAndLineInfo.Add(dialogText.Split('>')[1]);
            
        }
        else
        {
            audioAndLineInfo.Add(dialogText);
            audioAndLineInfo.Add("");
        }
        
        return audioAndLineInfo;
        
        
    }


}
