/*
 * Turns an inventory's action list into ActionSlot objects under this transform, laid out in a row
 * or a column. Start prefers an Inventory marked universal when more than one exists, and
 * otherwise uses the first one found. The actions list holds what each slot returns.
 */
using System.Collections.Generic;
using UnityEngine;

// The authoritative owner of the list of Actions
// Actually creates them and organizes them
public class Deck : MonoBehaviour
{
    public bool Horizontal;
    public float SlotSpacing = 5f;
    public ActionSlot DeckSlotT;
    public List<Action> actions;

    private void Start()
    {
        Inventory[] invs = FindObjectsOfType<Inventory>();
        if (invs.Length > 1)
        {
            for (int i = 0; i < invs.Length; i++)
            {
                if (invs[i].universal)
                {
                    invs[i].initializeDeck(this);
                    return;
                }
            }
        }
        // Used when there is only one inventory, or when several exist and none is universal.
        invs[0].initializeDeck(this);
    }

    public List<Action> getDeckActions()
    {
        // Builds the deck lazily if it is still empty, using whichever Inventory FindObjectOfType
        // returns.
        if (actions.Count == 0)
        {
            FindObjectOfType<Inventory>().initializeDeck(this);
        }
        return actions;
    }

    public void initialize(List<Action> actionTs)
    {
        Vector3 nextPos = this.transform.position;
        actions = new List<Action>();
        foreach (Action ac in actionTs)
        {
            ActionSlot DS = Instantiate(DeckSlotT, nextPos, Quaternion.identity, this.transform);
            if (Horizontal)
            {
                // The step is scaled by this transform's scale. SlotSpacing 5 with scale 0.5 puts
                // slots 2.5 units apart.
                nextPos.x += SlotSpacing * this.transform.localScale.x;
            }
            else
            {
                nextPos.y += SlotSpacing * this.transform.localScale.y;
            }
            DS.setAction(ac);
            // Stores the slot's action, not the ac that was passed in.
            actions.Add(DS.getAction());
        }
    }
}
