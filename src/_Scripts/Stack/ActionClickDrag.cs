using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drags actions between deck slots and stack slots while paused. The dragged object is a
/// see-through copy parented here; the real actions stay in slots.
/// </summary>
public class ActionClickDrag : MonoBehaviour
{
    private Action held;
    private ActionSlot sourceSlot;
    public Stack playerStack;
    TransitionPanel Fader;

    void Start()
    {
        Fader = FindObjectOfType<TransitionPanel>();
    }

    void Update()
    {
        clickDrag();
        // R reloads the current scene through the fade.
        if (Input.GetKeyDown(KeyCode.R)) { Fader.FadeToScene(SceneManager.GetActiveScene().buildIndex); }
    }

    // mouse down to pick up, move the mouse around to move the action zigzagging around. mouseup to drop (or drop onto the trashcan to destroy)
    private void clickDrag()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (held)
        {
            // Dragging works only while paused. Unpausing mid-drag drops the copy without touching
            // any slot.
            if (!ActivePause.isPaused()) { forceDrop(); return; }
            held.transform.position = new Vector3(mousePos.x, mousePos.y, 1);
        }

        if (Input.GetMouseButtonDown(0))
        {
            Collider2D clickedObj = Physics2D.OverlapPoint(mousePos);
            
            if (tryGetMouseAction(clickedObj, out Action clickedAction))
            {
                // The dragged object is a copy, so the source slot keeps its action until the drop
                // decides the outcome.
                held = Instantiate(clickedAction, mousePos, Quaternion.identity, this.transform);
                held.setOnlyVisible(true);
                sourceSlot = clickedAction.getSlot();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A release without a prior pickup does nothing.
            if (!held) { return; }

            Collider2D clickedObj = Physics2D.OverlapPoint(mousePos);

            // overlap detect: clicked something (or did not)
            if (tryGetMouseSlot(clickedObj, out ActionSlot targetSlot))
            {
                // overlap detect: clicked on a valid slot
                if (targetSlot.mutable)
                {
                    // overlap detect: are we dropping onto the same slot
                    if (targetSlot == sourceSlot)
                    {
                        // Dropping a stack action back onto its own slot clears that slot.
                        Debug.Log("Self Click");
                        sourceSlot.removeAction(sourceSlot.getAction());
                        sourceSlot.setAction(null);
                    }
                    // otherwise, swap
                    else if (sourceSlot.mutable==true)
                    {
                        Debug.Log("Stack->Stack");

                        Action currAction = sourceSlot.getAction();
                        Action targetAction = targetSlot.getAction();

                        // Both actions release their decks' placements first, because setAction
                        // with a deck action records a fresh placement.
                        sourceSlot.removeAction(currAction);
                        targetSlot.removeAction(targetAction);

                        // Slots are refilled from the deck action behind each stack copy, so each
                        // move counts against the right deck.
                        if (targetAction != null) { sourceSlot.setAction(FindObjectOfType<Stack_To_Deck_Manager>().getDeckBasedOnStack(targetAction)); } 
                        else { sourceSlot.setAction(null); }
                        targetSlot.setAction(FindObjectOfType<Stack_To_Deck_Manager>().getDeckBasedOnStack(currAction));
                    }
                    else
                    {
                        // Deck to stack: the deck action itself is passed, so setAction records
                        // the placement against its stock.
                        Debug.Log("Deck->Stack");
                        targetSlot.removeAction(targetSlot.getAction());
                        targetSlot.setAction(sourceSlot.getAction());
                        // Refreshes gray or white now that stock has changed.
                        sourceSlot.getAction().SetColorFromStock();
                    }
                }
                else
                {
                    // Clicking a deck action without moving it sends it to the first empty stack
                    // slot, if there is one.
                    if (targetSlot == sourceSlot && !playerStack.allSlotsFull())
                    {
                        playerStack.firstEmptySlot().setAction(sourceSlot.getAction());
                        sourceSlot.getAction().SetColorFromStock();
                    }
                }
            }
            // no slot targeted, throw to trash
            else
            {
                // A stack action dropped outside any slot is cleared; deck actions dropped there
                // are ignored.
                if (sourceSlot.mutable == true)
                {
                    Debug.Log("Stack->Nothing");
                    sourceSlot.removeAction(sourceSlot.getAction());
                    sourceSlot.setAction(null);
                }
            }

            forceDrop();
        }
    }

    // just kinda makes sure we don't stick anything
    private void forceDrop()
    {
        // Every child of this object is a dragged copy, so all are destroyed along with held.
        Destroy(held.gameObject);

        sourceSlot = null;
        foreach (Transform child in this.gameObject.transform) { Destroy(child.gameObject); }
    }

    // tries to get the Action which the slot is currently holding, returns false if no action present.
    // `clicked` is the object that was clicked ON.
    private bool tryGetMouseAction(Component clicked, out Action action)
    {
        // A null collider means nothing is under the pointer.
        if (!clicked) { action = null; return false; }
        if (tryGetMouseSlot(clicked, out ActionSlot slot))
        {
            action = slot.getAction();
            return action != null;
        }

        action = null;
        return false;
    }

    // returns ActionSlot where the mouse cursor currently hovers, return true if found.
    // `clicked` is the object that was clicked ON.
    private bool tryGetMouseSlot(Component clicked, out ActionSlot slot)
    {
        if (!clicked) { slot = null; return false; }

        // A click may hit the slot itself or the action inside it; both resolve to the slot.
        if (clicked.TryGetComponent(out ActionSlot clickedSlot))
        {
            slot = clickedSlot;
        }
        else if (clicked.TryGetComponent(out Action clickedAction))
        {
            // assumes the parent of an action must be a slot containing the action
            slot = clickedAction.getSlot();
        }
        else { slot = null; }

        // Slots that are not player-interactable behave as if nothing was clicked.
        if (slot == null || !slot.playerInteractable) { return false; }
        return true;
    }
}
