/*
 * Toggles a paused state on the pause key, freezing game time by setting the time scale to zero
 * and swapping which menus are visible. Update ignores the key while the main menu or the book is
 * shown. SetPause shows the pause menu and hides or restores the crafting menu. It also hides the
 * book, remembering whether it was open so that unpausing can bring it back. MainMenu unpauses
 * before reloading the active scene.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject craftingMenu;
    public GameObject pauseMenu;

    public KeyCode pauseKey;
    bool paused = false;
    bool bookWasEnabled = false;

    void Update()
    {
        if (Input.GetKeyDown(pauseKey) && !GetMainMenuActive() && !BookGenerator.BookActive())
        {
            SetPause(!paused);
        }
    }

    public void SetPause(bool paused)
    {
        this.paused = paused;
        Time.timeScale = paused? 0:1;

        pauseMenu.SetActive(paused);
        
        if(craftingMenu != null)
        {
            if (!Man_SpawnControl.HasControl())
            {
                craftingMenu.SetActive(!paused);
            }
            else
            {
                craftingMenu.SetActive(false);
            }
        }

        if(paused)
        {
            // Recorded before the book is hidden, so a later unpause restores the book to exactly
            // this visibility.
            bookWasEnabled = BookGenerator.BookActive();
            if (BookGenerator.instance != null)
            {
                BookGenerator.instance.gameObject.SetActive(false);
            }
        }
        else
        {
            if (BookGenerator.instance != null)
            {
                BookGenerator.instance.gameObject.SetActive(bookWasEnabled);
            }
        }
    }

    public void MainMenu()
    {
        // Time.timeScale is global and survives a scene load, so resetting it first keeps the
        // reloaded scene from starting frozen.
        SetPause(false);
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    bool GetMainMenuActive()
    {
        if (mainMenu != null)
        {
            return mainMenu.activeInHierarchy;
        }

        print("mainmenu of PauseController not set");
        return false;
    }
}
