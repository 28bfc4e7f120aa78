using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds at most one action copy as its child. Mutable slots form the stack; immutable ones show
/// deck actions.
/// </summary>
public class ActionSlot : MonoBehaviour
{
    [field: SerializeField] public bool mutable { get; private set; }               // unaltered: from a deck
    [field: SerializeField] public bool playerInteractable { get; private set; }    // player can interact

    private Action held;
    private TimerManager tm;

    public Action getAction() { return held; }
    public void setAction(Action action)
    {
        // Clears any previous copy first, so setAction(null) just empties the slot. Destroy takes
        // effect at frame end.
        foreach (Transform child in this.gameObject.transform)
        {
            Destroy(child.gameObject);
            held = null;
        }
        if (action && action.canBeSloted()) //Action can be Sloted checks if a stack is Original/Unfilled or deck with space to hold it
        {
            // The slot holds its own copy; the passed action stays where it is.
            held = Instantiate(action, this.transform, false);
            held.setOnlyVisible(false);
            held.isOriginal = false;
            held.transform.position = this.transform.position;
            // deck palette -> stack
            if (!action.isOriginal && action != null)
            {
                held.putInStack();
                action.getStatus().placedAction(held);
                FindObjectOfType<Stack_To_Deck_Manager>().addDeckToStack(held, action);
            }
            //Stack -> Deck Palette //not handled, no functionality for this
            //stack -> Stack handled in ActionClickDrag, if we input an illegal value it swaps the Stack File to change the deck its attached to
        }
    }
    public void removeAction(Action action) //Hit Either when we are not in the stack or we are replacing something. 
    {
        // Null is tolerated so callers can pass an empty slot's action.
        if (action == null) { Debug.Log("action was null"); return; }
        Action dsr = FindObjectOfType<Stack_To_Deck_Manager>().getDeckBasedOnStack(action);
        // Only actions linked to a deck release a placement.
        if (dsr != null) { dsr.getStatus().removedAction(action); }
    }
}
