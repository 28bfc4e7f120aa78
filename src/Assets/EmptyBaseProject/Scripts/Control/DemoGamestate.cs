/*
 * Shows a large "you win!" or "you lose!" in the middle of the screen and stops time when
 * playerWin or playerLose is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DemoGamestate : MonoBehaviour
{
    public static DemoGamestate Singleton;
    public string OverText = "";
    public GUIStyle style;
    private void Start()
    {
        Singleton = this;
        Time.timeScale = 1;
    }
    void OnGUI()
    {
        // Sets the font size to 200 on every GUI call, over whatever the inspector holds.
        style.fontSize = 200;
        GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 0, 0), OverText, style);

    }
    public static void playerWin()
    {
        Time.timeScale = 0;
        Singleton.OverText = "you win!";
    }
    public static void playerLose()
    {
        Time.timeScale = 0;
        Singleton.OverText = "you lose!";
    }
}
