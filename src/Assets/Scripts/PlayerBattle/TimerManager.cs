/*
 * Holds the active timers, creates them on objects and ticks them all down together. A new timer
 * either copies a template from genericTimers with no merging, or is built from events and a
 * condition and then offered to each existing timer to merge into. Timers remove themselves from
 * currentTimers when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    public List<Timer> currentTimers;
    public List<Timer> genericTimers;
    

    public void DecreaseAllTimers(int amount = 1)
    {
        for(int i=0; i<currentTimers.Count; i++) {
            Debug.Log(i); //Just a check to make sure Timers are decreasing
            // A timer that expires here is destroyed only at the end of the frame, so the list
            // does not shrink mid-loop and every timer gets one tick.
            currentTimers[i].decreaseTimer(amount);
        }
    }

    public void removeTimer(Timer me)
    {
        currentTimers.Remove(me);
    }

    public void addTimer(GameObject obj, Timer timer) {
        Timer newtimer = obj.AddComponent<Timer>();
        newtimer.copyTimer(obj, timer);

        this.currentTimers.Add(newtimer);
    }

    public void addTimer(GameObject obj, int index) 
    {
        if (index >= this.genericTimers.Count) { //No such index
            Debug.Log("Calling for a Timer index that doesn't exist");
            return;
        }

        this.addTimer(obj, genericTimers[index]);
    }

    public void addTimer(Action obj, int index) 
    {
        if (obj.gameObject == null) {
            return;
        }
        this.addTimer(obj.gameObject, index);
    }

    public void makeTimer(GameObject obj, TimerEvent birth, TimerEvent onUp, TimerEvent onDown, TimerEvent death, Condition condition)
    {
        // The order must match Timer.WhenTrigger, and these timers always start with 2 time units.
        TimerEvent[] events = { birth, onUp, onDown, death };
        makeTimer(obj, events, condition, 2);
    }

    public void makeTimer(GameObject obj, TimerEvent[] events, Condition condition, int time)
    {
        Timer newtimer = obj.AddComponent<Timer>();
        // Every timer built here gets ID 1, so any two with the same condition name on Robot
        // holders can merge.
        newtimer.makeTimer(obj, events, condition, 1, time);

        if (!this.tryCombineTimers(newtimer)) { //Try combining the timers, if not combined, then just add it in
            this.currentTimers.Add(newtimer);
        }
    }

    public bool tryCombineTimers(Timer a) {
        for (int i = 0; i < this.currentTimers.Count; i++) {
            // The first existing timer that matches absorbs the new timer's time and removes the
            // new timer.
            if (this.currentTimers[i].combineTimers(a)) { return true; }
        }

        return false;
    }

    /// <summary>
    /// Sums b into a, then builds a fresh timer on a's holder from a's events and condition with
    /// the summed time. That rebuild fires birth and tries merging again. Finally both originals
    /// are removed.
    /// </summary>
    public bool combineTimers(Timer a, Timer b)
    {
        Robot holder_robot_1 = a.holder.GetComponent<Robot>();
        Robot holder_robot_2 = b.holder.GetComponent<Robot>();

        if (holder_robot_1 != null && holder_robot_2 != null && a.TimerID == b.TimerID && a.condition.getName().Equals(b.condition.getName())) {
            a.timeLeft += b.timeLeft;
            Debug.Log("Combine was successful");
            this.makeTimer(a.holder, a.events, a.condition, a.timeLeft);
            a.removeTimer();
            b.removeTimer();
            return true;
        }

        Debug.Log("Combine was not successful");
        return false;
    }
}
