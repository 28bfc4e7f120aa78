/*
 * Counts down a condition's duration on a holder object and fires up to four cloned events: at
 * birth, on increase, on decrease and on expiry. makeTimer or copyTimer must run first. Each
 * clones the events as children, points them back at this timer and fires the birth event
 * immediately. Timers with matching ID and condition name can merge by summing their time. Removal
 * destroys the event clones and this component, and OnDestroy then drops the timer from the
 * scene's TimerManager list.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public int timeLeft = 0;
    public GameObject holder = null;
    /// <summary>
    /// Indexed by WhenTrigger, with 0 for birth, 1 for uptick, 2 for downtick and 3 for death; null
    /// entries are skipped.
    /// </summary>
    public TimerEvent[] events = new TimerEvent[COMPONENTS_COUNT]; //The events that will run on certain stages of the Timer
    public Condition condition; //The condition that this Timer represents.
    public int TimerID; //The ID of the TimerComponent on the Manger, used to make different component timers stack if on the same condition

    protected static int COMPONENTS_COUNT = 4;
    protected enum WhenTrigger { BIRTH, UPTICK, DOWNTICK, DEATH };

    public void makeTimer(GameObject holder, TimerEvent[] ev, Condition condition, int tid, int time)
    {
        this.holder = holder;
        //assigns all the actions and sets the events over to this script so it can manage onCall situations
        for(int i = 0; i< COMPONENTS_COUNT; i++) {
            if (ev[i] != null) {
                // Instantiating the component clones its whole GameObject as a child of this
                // timer's object, so each timer owns its own event copies.
                this.events[i] = Instantiate(ev[i], this.transform, false);
            } else {
                this.events[i] = null;
            }
        }

        this.condition = condition;
        foreach (TimerEvent te in this.events) {
            if (te != null) { te.setTimer(this); }
        }

        this.TimerID = tid;

        this.timeLeft = time;

        // The birth event fires before the caller tries to combine, so it runs even if this timer
        // is then merged away.
        if (this.events[(int)WhenTrigger.BIRTH] != null) {
           this.events[(int)WhenTrigger.BIRTH].trigger();
        }
    }

    public bool combineTimers(Timer b) 
    {
        Robot holder_robot_1 = this.holder.GetComponent<Robot>();
        Robot holder_robot_2 = b.holder.GetComponent<Robot>();

        // Checks only that both holders carry a Robot, not that they are the same object; b's time
        // is added here and b is removed.
        if (holder_robot_1 != null && holder_robot_2 != null && this.TimerID == b.TimerID && this.condition.getName().Equals(b.condition.getName())) {
            this.timeLeft += b.timeLeft;
            Debug.Log("Combine was successful");
            b.removeTimer();
            return true;
        }

        Debug.Log("Combine was not successful");
        return false;
    }



    public void decreaseTimer(int amount)
    {
        this.timeLeft -= amount;

        if(events[(int)WhenTrigger.DOWNTICK] != null)
        {
            events[(int)WhenTrigger.DOWNTICK].trigger();
        }

        // Expiry needs timeLeft below zero: starting at 2 with steps of 1, it goes 1, 0, -1 and
        // dies on the third call. The downtick event fires first, even on that dying tick.
        if (this.timeLeft < 0)
        {
            if(events[(int)WhenTrigger.DEATH] != null)
            {
                events[(int)WhenTrigger.DEATH].trigger();
            }
            removeTimer();
        }
    }

    public void increaseTimer(int amount)
    {
        this.timeLeft += amount;

        if(events[(int)WhenTrigger.UPTICK] != null)
        {
            events[(int)WhenTrigger.UPTICK].trigger();
        }
    }

    private void setTimer(int time)
    {
        this.timeLeft = time;
    }

    /// <summary>
    /// Clones the given timer's events, condition and time onto this timer for a new holder, then
    /// fires birth as makeTimer does.
    /// </summary>
    public void copyTimer(GameObject newHolder, Timer time)
    {
        this.condition = time.condition;
        for(int i = 0; i< COMPONENTS_COUNT; i++) {
            if (time.events[i] != null) {
                this.events[i] = Instantiate(time.events[i], this.transform, false);
            } else {
                this.events[i] = null;
            }
        }

        this.timeLeft = time.timeLeft;
        this.holder = newHolder;
        foreach (TimerEvent te in this.events) {
            if (te != null) { te.setTimer(this); }
        }

        if(this.events[(int)WhenTrigger.BIRTH] != null)
        {
            this.events[(int)WhenTrigger.BIRTH].trigger();
        }
    }

    public void removeTimer() //Removes this timer and its events, and tells its manager script to refresh the components
    {
        foreach (TimerEvent te in this.events) {
            if (te != null) { Destroy(te.gameObject); }
        }
        // Unity defers the destroy to the end of the frame, so OnDestroy removes this timer from
        // the manager's list later, not during a loop over that list.
        Destroy(this);
    }

    private void OnDestroy()
    {
        // Searches the scene for a manager on each destroy; if there is none, nothing is removed.
        TimerManager manager = GameObject.FindObjectOfType<TimerManager>();
        if (manager != null) { manager.removeTimer(this); }
    }

    public GameObject getHolder()
    {
        return this.holder;
    }

    public Condition getCondition()
    {
        return this.condition;
    }
}
