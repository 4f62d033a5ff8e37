/*
 * Shows one crew member as a row in the book. The name gets a strikethrough when the member is
 * dead, a check shows "X" when questioned, and the text turns grey while the member is in use.
 * SetupInfo finds missing references the first time, fills the row and binds the button. A click
 * orders the member's first name and, if allowed, selects them through Man_SpawnControl.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BookCrewMember : MonoBehaviour
{
    internal TextMeshProUGUI nameText;
    internal TextMeshProUGUI questionedCheck;
    internal Button selectButton;

    internal CrewMember_variable crewMember;
    
    public void SetName(string name, bool alive = true)
    {
        nameText.text = name;

        if (alive)
            nameText.fontStyle = FontStyles.Normal;
        else
            nameText.fontStyle = FontStyles.Strikethrough;
    }

    public void SetQuestioned(bool isQuestioned)
    {
        if (isQuestioned)
            questionedCheck.text = "X";
        else
            questionedCheck.text = "";
    }

    public void SetInUse(bool inUse)
    {
        // Members in use are shown grey, the rest black.
        Color deactiveColor = Color.black;
        Color activeColor = Color.grey;
        
        if (inUse)
        {
            nameText.color = activeColor;
            questionedCheck.color = activeColor;
        }
        else
        {
            nameText.color = deactiveColor;
            questionedCheck.color = deactiveColor;
        }
    }

    public void SetupInfo(CrewMember_variable crewInfo)
    {
        // References are found on first setup, so the fields need not be set in the Inspector.
        if (nameText == null
            || questionedCheck == null
            || selectButton == null)
            SetReferences();

        SetName(crewInfo.name, crewInfo.alive);
        SetQuestioned(crewInfo.isQuestioned);
        SetInUse(crewInfo.inUse);

        crewMember = crewInfo;
        gameObject.SetActive(true);

        // Removing before adding keeps repeated setups from stacking duplicate click listeners.
        selectButton?.onClick.RemoveListener(GetSelected);
        selectButton?.onClick.AddListener(GetSelected);

        // Only living members who aren't in use can be clicked.
        selectButton.interactable = !crewInfo.inUse && crewInfo.alive;
    }

    public void SetReferences()
    {
        // Includes inactive children; the first text found is used as the name and the second as
        // the check mark.
        TextMeshProUGUI[] textFields = GetComponentsInChildren<TextMeshProUGUI>(true);


        if (nameText == null && textFields.Length > 0)
            nameText = textFields[0];

        if (questionedCheck == null && textFields.Length > 1)
        {
            questionedCheck = textFields[1];
            // Turning off raycastTarget keeps the check mark text from catching clicks meant for
            // the button.
            if (questionedCheck != null)
                questionedCheck.raycastTarget = false;
        }

        if (selectButton == null)
            selectButton = GetComponent<Button>();
    }

    public void GetSelected()
    {
        // The row's position in the book's array is used as the crew index, which relies on
        // UpdateBook filling row i from crew i.
        int index = GenericTools.GetIndexOf(BookGenerator.instance.bookCrewMembers, this);
        CrewMember_variable data = Man_SpawnControl.instance.crewMember[index];

        // Takes the first word of the name, e.g. "First Last" becomes "First"; this runs even when
        // the member can't be selected.
        CaptainDialog.instance.OrderName(data.name.Split(' ')[0]);

        if (data.alive && !data.inUse)
            Man_SpawnControl.instance.SelectCrewFromBook(index);
    }

    public void DisableInteraction()
    {
        selectButton.interactable = false;
    }
}
