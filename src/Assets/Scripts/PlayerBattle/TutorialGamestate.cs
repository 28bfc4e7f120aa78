/*
 * Ends a tutorial battle when a Robot reports a win or loss. The first report freezes time, tells
 * the TutorialManager found at Start, and shows the end box. After that, runOnce makes every later
 * report return at once. OnGUI draws OverText at the screen center on each GUI pass.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialGamestate : MonoBehaviour
{
    public static TutorialGamestate Singleton;
    public static TutorialManager tutman;

    public GameObject EndBox;

    public string OverText = "";
    public GUIStyle style;

    public bool runOnce;

    void Start() {
        Singleton = this;
        runOnce = true;
        tutman = GameObject.FindObjectOfType<TutorialManager>();
        Time.timeScale = 1f; //Just in case
    }

    void OnGUI()
    {
        style.fontSize = 200;
        GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 0, 0), OverText, style);
    }

    public static void playerWin()
    {
        if (Singleton.runOnce) { Singleton.runOnce = false; }
        else
            return;

        Time.timeScale = 0;

        tutman.win();
        Singleton.EndBox.SetActive(true);
    }

    public static void playerLose()
    {
        if (Singleton.runOnce) { Singleton.runOnce = false; }
        else
            return;

        Time.timeScale = 0;

        tutman.lose();
        Singleton.EndBox.SetActive(true);
    }
}
