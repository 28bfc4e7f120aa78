using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen Image by changing its alpha. The coroutines only write transition_alpha, and
/// Update copies that value to the image every frame.
/// </summary>
public class TransitionPanel : MonoBehaviour
{
    public float transition_rate = 2f;
    private float transition_alpha;
    public GameObject transition_pane;

    [Header("For scenes that you dont want to fade into")]
    public bool no_fade_in;

    [Header("For start menu uses")]
    public GameObject initial_show;
    public GameObject final_show;

    //UI element that actually contains the transition image
    private Image transit;
    public string Destination { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        transit = transition_pane.GetComponent<Image>();
        transition_pane.SetActive(!no_fade_in);

        if (!no_fade_in) {
            StartCoroutine(FadeIn());
        }
    }

    // Update is called once per frame
    void Update()
    {
        Color c = transit.color;
        c.a = transition_alpha;
        transit.color = c;
    }

    public void FadeBackIn() //If you need to get rid of the screen in a normal script
    {
        StartCoroutine(FadeIn());
    }

    public void FadeToBlack() //Typically only used to display a screen after the overworld, will not load the next scene
    {
        StartCoroutine(FadeOut());
    }

    public void FadeToScene(string target) //match exactly with the name of scene to swap to
    {
        // Time.timeScale stays set across scene loads, so it is put back to 1 here. Without this,
        // a scene left paused at 0 would load already paused.
        Time.timeScale = 1f;

        // The name must be "Battle" followed by an integer, for example "Battle3" marks battle 3.
        // Convert.ToInt32 throws if the rest of the name is not a number.
        if (target.Length > 6 && target.Substring(0, 6).Equals("Battle")) {
            GameObject.FindObjectOfType<GameManager>().markBattle(Convert.ToInt32(target.Substring(6)));
        }

        Destination = target;
        // Stops a running fade-in so it cannot keep lowering the alpha while the fade-out raises
        // it.
        StopAllCoroutines();
        StartCoroutine(FadeToNewScene());
    }

    public void FadeToScene(int target) //build index we can change
    {
        GameObject.FindObjectOfType<GameManager>().markBattle(target);
        // The file name without its extension is the scene name that LoadScene expects.
        this.FadeToScene(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(target)));
    }

    public void SetMenusForFade(GameObject a, GameObject b) //used with button to set up menus first off
    {
        initial_show = a;
        final_show = b;
    }

    public void FadeToMenu()
    {
        StartCoroutine(FadeToNewView());
    }

    IEnumerator FadeToNewScene()
    {
        yield return FadeOut();
        SceneManager.LoadScene(Destination);
    }

    IEnumerator FadeToNewView()
    {
        // Both views must be set first, for example through SetMenusForFade.
        if (this.initial_show == null || this.final_show == null) {
            Debug.Log("nothing to transition between");
            yield break;
        }

        yield return FadeOut();
        
        this.initial_show.SetActive(false);
        this.final_show.SetActive(true);

        yield return FadeIn();
    }

    private IEnumerator FadeOut()
    {
        // Always starts from fully transparent, even if a fade was halfway done. At rate 2 a full
        // fade takes about half a second.
        transition_alpha = 0;
        transition_pane.SetActive(true);

        while (transition_alpha < 1f)
        {
            // Unscaled time lets the fade keep running while timeScale is 0.
            transition_alpha += transition_rate * Time.unscaledDeltaTime;
            if (transition_alpha > 1f)
            {
                transition_alpha = 1f;
            }
            yield return null;
        }
    }

    private IEnumerator FadeIn()
    {
        transition_alpha = 1;

        while (transition_alpha > 0f)
        {
            transition_alpha -= transition_rate * Time.unscaledDeltaTime;
            if (transition_alpha < 0)
            {
                transition_alpha = 0;
            }
            yield return null;
        }

        transition_pane.SetActive(false);
    }
}
