/*
 * Runs the crew book overlay. Opening it pauses the game by setting timeScale to 0, fills one row
 * per crew member and hides the crafting menu. Closing it restores the tutorial layout and the
 * saved time scale. Static helpers let other code check whether the book or the tutorial page is
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BookGenerator : MonoBehaviour
{
    public static BookGenerator instance;
    internal BookCrewMember[] bookCrewMembers;
    private float originalTimeScale = 1f;
    private GraphicRaycaster raycaster;
    public GameObject craftingMenu;
    public GameObject tutorialMenu;
    public GameObject header;
    public GameObject[] crewSelectionList;

    void Awake()
    {
        // Passing true includes inactive rows, so hidden rows are still found.
        bookCrewMembers = GetComponentsInChildren<BookCrewMember>(true);
        raycaster = GetComponent<GraphicRaycaster>();

        instance = this;
    }

    void OnEnable()
    {
        // Saves the current scale so closing returns to it rather than to a fixed 1.
        originalTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        UpdateBook();
        craftingMenu.SetActive(false);
        AudioManager.instance?.PlayOneShot(null, "event:/UI/UIBookOpen");
    }

    void OnDisable()
    {
        // Resets the layout changed by ActivateTutorial so the next normal open shows the crew
        // lists.
        tutorialMenu.SetActive(false);
        header.SetActive(true);
        crewSelectionList[0].SetActive(true);
        crewSelectionList[1].SetActive(true);
        AudioManager.instance?.PlayOneShot(null, "event:/UI/UIBookClose");
        Time.timeScale = originalTimeScale;
    }

    public void UpdateBook()
    {
        Man_SpawnControl crewData = Man_SpawnControl.instance;


        if(crewData != null)
        {
            for (int i = 0; i < bookCrewMembers.Length; i++)
            {
                // All rows are hidden first so extra rows stay hidden, e.g. with 8 rows and 5
                // crew, rows 5 to 7 stay off.
                bookCrewMembers[i].gameObject.SetActive(false);

                if (i < crewData.crewMember.Count)
                {
                    CrewMember_variable data = crewData.crewMember[i];
                    bookCrewMembers[i].SetupInfo(data);
                    bookCrewMembers[i].gameObject.SetActive(true);

                    // While the tutorial page is showing, rows can't be clicked.
                    if (TutorialActive())
                        bookCrewMembers[i].DisableInteraction();
                }
            }
        }
    }

    public void GoBack()
    {
        Man_SpawnControl crewData = Man_SpawnControl.instance;

        if(crewData != null)
            crewData.GoBack();

        gameObject.SetActive(false);
        craftingMenu.SetActive(true);
        GamDataCollector.instance?.tutorialButton?.SetActive(true);
    }
    
    public static bool BookActive()
    {
        // Uses activeInHierarchy, so a book under an inactive parent counts as closed.
        return instance != null && instance.gameObject.activeInHierarchy;
    }

    public static bool TutorialActive()
    {
        return instance?.tutorialMenu != null && instance.tutorialMenu.activeSelf;
    }

    public void ActivateTutorial()
    {
        if (tutorialMenu != null)
        {
            // The tutorial is shown before the book object is enabled, so TutorialActive is
            // already true when OnEnable runs UpdateBook and rows get disabled.
            tutorialMenu.SetActive(true);
            header.SetActive(false);
            crewSelectionList[0].SetActive(false);
            crewSelectionList[1].SetActive(false);
            gameObject.SetActive(true);
        }
        GamDataCollector.instance?.tutorialButton?.SetActive(false);
    }
}
