/*
 * Tracks one deck action's stock, regeneration and exhaustion, and treats the pause state as edit
 * mode. Update watches ActivePause and, on each change, calls enteredEditMode or exitEditMode.
 * Placements made during an edit are held in amountPlacedThisEdit and are only subtracted from
 * amountHave on exit. endOfCycle refills stock by one unit every energyRequiredForNew cycles up to
 * amountCanHave, and StackTriggered counts down exhaustion and destroys the object at zero.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ActionStatus : MonoBehaviour
{
    //Current Implementation Assumes it is Battle Level to remange exhaustion counts
    public int startingExhaustCount = 1;

    /// <summary>
    /// Paused means edit mode; prev_state lets Update act only when the state changes, not on every
    /// frame.
    /// </summary>
    private bool curr_state => ActivePause.isPaused();
    private bool prev_state;
    private int energyHave = 0;
    public int energyRequiredForNew;
    public int amountHave;
    /// <summary>
    /// Stack copies placed since edit mode began, which count as spent stock for now, so available
    /// stock is amountHave minus this count.
    /// </summary>
    public List<Action> amountPlacedThisEdit;
    public int amountCanHave;
    public bool inStack = false;

    //Behavioral Changes related to exhaustion
    public bool isExhaustive = false; //for Exhausting Move Inertia
    private int exhaustCount;

    void Start()
    {
        prev_state = curr_state;
        amountPlacedThisEdit = new List<Action>();
        amountHave = amountCanHave;
        energyHave = 0;
        exhaustCount = startingExhaustCount;
    }

    void Update()
    {
        if (prev_state != curr_state)
        {
            if (curr_state)
            {
                enteredEditMode();
            }
            else
            {
                exitEditMode();
            }
            prev_state = curr_state;
        }
    }

    public string statusDescription()
    {
        if (inStack) 
        {
            if (isExhaustive)
            {
                if (exhaustCount == 1) { return ("Exhaust after "+exhaustCount.ToString() + " more use"); }
                else if (exhaustCount > 1) { return ("Exhaust after " + exhaustCount.ToString() + " more uses"); }

            }
            return ""; 
        }
        // Example: amountHave 3 with 1 placed and amountCanHave 5 gives "Amount Available:2/5",
        // followed by the regeneration progress line because 2 is below 5.
        string description = "Amount Available:" + (amountHave-amountPlacedThisEdit.Count).ToString() + "/" + (amountCanHave).ToString()+"\n";
        if (amountHave-amountPlacedThisEdit.Count == amountCanHave) { description += "Max Capacity\n"; }
        else { description += "Cycles until next:" + energyHave.ToString() + "/" + energyRequiredForNew.ToString() + "\n"; }
        if (isExhaustive)
        {
            if (exhaustCount == 1) { description += "Exhaust after " + exhaustCount.ToString() + " use"; }
            else if (exhaustCount > 1) { description += "Exhaust after " + exhaustCount.ToString() + " uses"; }

        }
        return description;
    }

    public void enteredEditMode()
    {
        amountPlacedThisEdit = new List<Action>();
    }

    public bool canBePlaced()
    {
        // An exhausted action can't be placed, whatever stock it has.
        if (exhaustCount <= 0) { return false; }
        return amountHave - amountPlacedThisEdit.Count > 0;
    }

    public void placedAction(Action StackAction)
    {
        // When no stock remains, this logs instead of recording the copy.
        if (canBePlaced()) {amountPlacedThisEdit.Add(StackAction);}
        else { UnityEngine.Debug.Log("Cannot place Action");}
    }

    public void removedAction(Action StackAction)
    {
        // List.Remove drops only the first match and does nothing if the copy is absent.
        amountPlacedThisEdit.Remove(StackAction);
    }

    public void exitEditMode()
    {
        // Commits the edit: 3 in stock with 2 placed leaves 1, and the placement list is cleared
        // for the next edit.
        amountHave = amountHave - amountPlacedThisEdit.Count;
        amountPlacedThisEdit = new List<Action>();
        if (amountHave < 0) { UnityEngine.Debug.Log("Amount Have is less than 0 which it should not be"); }
    }

    public void endOfCycle()
    {
        // No energy builds up while stock is full.
        if (amountHave == amountCanHave) { return; } //regeneration is paused when we as max.
        energyHave += 1;
        // Example with energyRequiredForNew 3 and stock 1 of 2: the third cycle brings energy back
        // to 0 and raises stock to 2, which reaches the cap and zeroes energy again.
        if (energyHave >= energyRequiredForNew)
        {
            energyHave = energyHave - energyRequiredForNew;
            amountHave += 1;
            if (amountHave >= amountCanHave)
            {
                amountHave = amountCanHave;
                energyHave = 0;
            }
        }
    }

    public void myStackTriggered()
    {
        if (isExhaustive)
        {
            exhaustCount -= 1;
            if (exhaustCount <= 0)
            {
                UnityEngine.Debug.Log("Destroyed Object");
                // Gathers every stack copy linked to this deck action and destroys each of them,
                // rather than this object.
                List<Action> pileOfAssociates = FindObjectOfType<Stack_To_Deck_Manager>().getAllStacksOfDeck(this.GetComponent<Action>());
                for (int i = 0; i < pileOfAssociates.Count; i++)
                {
                    Destroy(pileOfAssociates[i].gameObject);
                }
            }
        }
    }

    //Just Keep it in this script with access to the same data.
    public void StackTriggered()
    {
        // Destroys this object when its count reaches zero; Action.updateAction calls this on the
        // action that fired.
        if (isExhaustive)
        {
            exhaustCount -= 1;
            if (exhaustCount <= 0)
            {
                UnityEngine.Debug.Log("Destroyed Me");
                Destroy(this.gameObject);
            }
        }
    }
}
