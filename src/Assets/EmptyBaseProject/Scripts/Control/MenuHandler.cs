/*
 * Runs the menus. Escape toggles the pause menu, ActivePause.GamePaused and the time scale
 * together. Buttons start, quit, resume, or fade back to the Start scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MenuHandler : MonoBehaviour
{
    public GameObject PauseMenu;

    private EventSystem EventManager;
    private TransitionPanel Fader;
    public bool pause_active { get { return ActivePause.GamePaused; } }

    public bool can_pause = true;

    void Start()
    {
        if (PauseMenu != null)
            PauseMenu.SetActive(false);


        EventManager = FindObjectOfType<EventSystem>();
        Fader = FindObjectOfType<TransitionPanel>();

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && can_pause && PauseMenu != null)
        {
            ActivePause.GamePaused = !pause_active;
            // Reads the flag after toggling it, so time is 0 while the menu is open and 1 when it
            // is closed.
            Time.timeScale = pause_active ? 0 : 1 ;
            SetPause(pause_active);
        }
    }

    private void SetPause(bool state)
    {
        PauseMenu.SetActive(state);
    }

    public void StartGame()
    {
        GameManager manager = FindObjectOfType<GameManager>();
        // Marks battle 1 if a GameManager exists, then loads build index 1.
        if (manager != null)
            manager.markBattle(1);
        SceneManager.LoadScene(1);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void ContinueGame()
    {
        ActivePause.GamePaused = false;
        Time.timeScale = 1;
        SetPause(false);
    }

    public void ReturnToStart()
    {
        // Unpauses first so the next scene does not start with time frozen.
        ContinueGame();
        Fader.FadeToScene("Start");
    }
}
