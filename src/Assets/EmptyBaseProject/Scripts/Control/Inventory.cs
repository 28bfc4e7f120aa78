/*
 * Holds the action list a Deck is built from. Actions added with addAction appear in later deck
 * builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public List<Action> actions;
    public bool universal;
    private void Start()
    {

    }

    public void initializeDeck(Deck deck)
    {
        Debug.Log("RAN");
        deck.initialize(actions);
    }

    public void addAction(Action ac)
    {
        actions.Add(ac);
    }
}
