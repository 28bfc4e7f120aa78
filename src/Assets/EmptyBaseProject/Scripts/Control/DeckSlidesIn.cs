/*
 * Moves this object between play_posn and pause_posn over slide_time seconds. It either follows
 * ActivePause.isPaused on its own, ending at pause_posn when paused, or moves only when
 * slideDeckIn and slideDeckOut are called, ending at pause_posn on the way in.
 */
using System.Collections;
using UnityEngine;

public class DeckSlidesIn : MonoBehaviour
{
    #region Slide Data
    public Vector3 pause_posn = new Vector3(-1f, -0.5f, 0);
    public Vector3 play_posn = new Vector3(-1.7f, -0.5f, 0);
    public float slide_time = 0.8f;
    /// <summary>
    /// When this is true, Start and Update do nothing, and only the explicit slide calls move the
    /// object.
    /// </summary>
    public bool ignoreState = true;
    private bool prev_state;
    public float percentage;
    #endregion

    bool curr_state { get { return ActivePause.isPaused(); } }

    private void Start()
    {
        if (!ignoreState)
            prev_state = curr_state;
    }

    private void Update()
    {
        if (ignoreState)
            return;

        if (prev_state != curr_state)
        {
            prev_state = curr_state;
            // Stopping by name works only because the coroutine was started by name. It keeps an
            // old slide from fighting the new one.
            StopCoroutine("SlippySlide");
            StartCoroutine("SlippySlide");
        }
    }

    public void slideDeckIn()
    {
        Debug.Log("Called SlideIn");
        StartCoroutine("SlippySlide_Bool", true);
    }

    public void slideDeckOut()
    {
        Debug.Log("Called SlideOut");
        StartCoroutine("SlippySlide_Bool", false);
    }

    IEnumerator SlippySlide()
    {
        float time_passed = 0f;

        while (time_passed < slide_time)
        {
            // With slide_time 0.8 and 0.4 seconds passed, percentage is 0.5, which is halfway.
            percentage = (time_passed / slide_time);
            if (curr_state)
            {
                this.transform.localPosition = Vector3.LerpUnclamped(play_posn, pause_posn, percentage);
            }
            else
            {
                this.transform.localPosition = Vector3.LerpUnclamped(pause_posn, play_posn, percentage);
            }
            time_passed += Time.deltaTime;
            yield return null;
        }

        // The loop leaves before percentage reaches 1, so this line snaps the object to its exact
        // end point.
        this.transform.localPosition = curr_state ? pause_posn : play_posn;
    }

    IEnumerator SlippySlide_Bool(bool SlideIn)
    {
        Debug.Log(SlideIn);
        float time_passed = 0f;

        while (time_passed < slide_time)
        {
            percentage = (time_passed / slide_time);
            if (SlideIn)
            {
                this.transform.localPosition = Vector3.LerpUnclamped(play_posn, pause_posn, percentage);
            }
            else
            {
                this.transform.localPosition = Vector3.LerpUnclamped(pause_posn, play_posn, percentage);
            }
            time_passed += Time.deltaTime;
            yield return null;
        }

        this.transform.localPosition = SlideIn ? pause_posn : play_posn;
    }
}
