/*
 * Keeps a one-way map from each stack action to the deck action it came from, with lookups in both
 * directions. The reverse lookup scans every entry, and adding the same stack twice overwrites its
 * deck.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stack_To_Deck_Manager : MonoBehaviour
{
    private Dictionary<Action, Action> stack_to_deck = new Dictionary<Action, Action>();

    public void addDeckToStack(Action stack, Action deck) {
        this.stack_to_deck[stack] = deck;
    }

    public Action getDeckBasedOnStack(Action stack) {
        if (!this.stack_to_deck.ContainsKey(stack)) {
            // An unknown stack gives null instead of throwing.
            return null;
        }
        return this.stack_to_deck[stack];
    }

    public List<Action> getAllStacksOfDeck(Action deck) {
        List<Action> res = new List<Action>();
        foreach (Action a in this.stack_to_deck.Keys) {
            if (this.stack_to_deck[a] == deck) {
                res.Add(a);
            }
        }
        return res;
    }

    public void onStackTrigger(Action stack) {
        if (!this.stack_to_deck.ContainsKey(stack)) {
            return;
        }
        Action da = this.stack_to_deck[stack];
    }
}
