/*
 * Base for actions a Timer fires. Subclasses override trigger and reach their owning timer through
 * getTimer, which the timer sets after cloning.
 */
using UnityEngine;

public class TimerEvent : MonoBehaviour
{
    public string TEventName;

    private Timer myTimer;

    public virtual void trigger()
    {
        Debug.Log("a BaseTimerEvent was triggered by its Timer. this should not happen!");
    }

    public void setTimer(Timer time)
    {
        this.myTimer = time;
    }

    public Timer getTimer()
    {
        return this.myTimer;
    }
}
