/*
 * Drives a robot by firing a random action after 1.5 seconds and then every 0.5 to 2 seconds; a
 * paused tick skips the action but still reschedules.
 */
using UnityEngine;

public class TempAI : MonoBehaviour
{
    public Action[] actions;
    // Start is called before the first frame update
    void Start()
    {
        this.Invoke(nameof(DoAction), 1.5f);
    }

    private void DoAction()
    {
        if (!ActivePause.isPaused())
        {
            this.actions[Random.Range(0, this.actions.Length)].trigger(this.GetComponent<Robot>());
        }
        this.Invoke(nameof(DoAction), Random.Range(0.5f, 2f));

    }
}
