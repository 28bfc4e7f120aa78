/*
 * Base component for a draggable action, holding display text and linking to the ActionStatus on
 * the same object, which tracks stock and exhaustion. Subclasses override trigger and
 * getDescription; the base versions only log. Slots call canBeSloted before copying an action in,
 * and a triggered copy runs updateAction, which looks the copy up in Stack_To_Deck_Manager and
 * then counts down its exhaustion.
 */
using System.ComponentModel;
using TMPro;
using UnityEngine;

public class Action : MonoBehaviour
{
    // Descriptive info about the action (for display when "examined")
    public string Name;
    [TextArea(5, 10)] public string Description;
    private int MaxDurability;

    //Used to know if the action is the primary stacking template or not, simple check
    public bool isOriginal = false;
    private int Durability;

    public ActionStatus status;

    void Start()
    {
        MaxDurability = 100;
        Durability = MaxDurability;
        isOriginal = false;
        GetComponentInChildren<TextMeshPro>().text = "";
        status = GetComponent<ActionStatus>();
    }

    public ActionSlot getSlot()
    {
        return transform.parent.gameObject.GetComponent<ActionSlot>();
    }

    public void setOnlyVisible(bool oV)
    {
        // With the collider off, OverlapPoint hits the slot underneath this half-transparent
        // preview instead.
        GetComponent<Collider2D>().enabled = !oV;
        Color c = GetComponent<SpriteRenderer>().color;
        c.a= oV ? 0.5f : 1.0f;
        GetComponent<SpriteRenderer>().color = c;
    }

    public virtual void trigger(Robot actor)
    {
        Debug.Log("a BaseAction was triggered by " + actor.gameObject.name + ". this should not happen!");
    }

    public virtual string getDescription(Robot actor, bool player = true)
    {
        Debug.Log("a BaseAction had their description looked at by" + actor.gameObject.name + ". this should not happen!");
        return Description;
    }

    /// <summary>
    /// An original always slots; any other copy needs stock left and exhaustion above zero.
    /// </summary>
    public bool canBeSloted()
    {
        if (isOriginal) { return true; }
        return getStatus().canBePlaced();
    }
    public void putInStack()
    {
        status.inStack = true;
    }

    //Required for Logic Within ActionSlot.cs
    public bool isInStack()
    {
        return status.inStack;
    }

    public void SetColorFromStock()
    {
        // Gray means no uncommitted stock; for example, amountHave 2 with 2 placed this edit
        // leaves 0.
        if (getStatus().amountHave-getStatus().amountPlacedThisEdit.Count == 0) { GetComponent<SpriteRenderer>().color = Color.gray; }
        else { GetComponent<SpriteRenderer>().color = Color.white; }
    }

    public void updateAction(Action stack)
    {
        stack.updateActionBasedOnTrigger();
    }
    private void updateActionBasedOnTrigger()
    {
        FindObjectOfType<Stack_To_Deck_Manager>().getDeckBasedOnStack(this);
        status.StackTriggered();
    }



    //Just makes sure that the status is loaded in for sure. 
    public ActionStatus getStatus()
    {
        // The lazy lookup covers calls that arrive before Start has set status.
        if (status == null) { status = this.GetComponent<ActionStatus>(); }
        return status;
    }
}
