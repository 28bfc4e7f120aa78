using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Tracks which battle scenes have been visited and which actions have been acquired. Battle ids
/// are build indexes numbered 1 to totalAmountOfBattles.
/// </summary>
public class GameManager : MonoBehaviour
{
    public Dictionary<int, bool> battleRegistry; //make sure to run this over all the scenes we want to have
    public Dictionary<Action, bool> actionRegistry;
    public List<Action> everyObtainableAction; //Assigned as a public field
    public List<Action> actionsAccquired;
    public List<int> battlesMarked;
    public int currentBattleId;
    public int totalAmountOfBattles;

    void Awake()
    {
        currentBattleId = SceneManager.GetActiveScene().buildIndex; //this is just so we load in scenes directly and it works.

        battleRegistry = new Dictionary<int, bool>();
        actionRegistry = new Dictionary<Action, bool>();

        // totalAmountOfBattles must be set before Awake because it sizes the registry here.
        for (int i = 1; i <= totalAmountOfBattles; i++) //don't do battle 0
        {
            battleRegistry[i] = false; //false means we haven't gone there yet
        }

        // Keys are the action references themselves, so later lookups must use these same objects.
        foreach (Action a in everyObtainableAction) //make sure these specific assets are always inserted
        {
            actionRegistry[a] = false; //none have been added yet
        }

        // battlesMarked is not created in this method, so it must be assigned before Awake. The
        // current scene is marked even if its index lies outside 1..totalAmountOfBattles. That
        // adds a key getAvailableBattles never reads.
        markBattle(currentBattleId);

        actionsAccquired = new List<Action>();
    }
    /// <summary>
    /// Indexes battleRegistry directly, so every id from 1 to totalAmountOfBattles must exist
    /// there, as Awake ensures.
    /// </summary>
    List<int> getAvailableBattles() //gets the battles that are NOT marked yet
    {
        List<int> availableBattles = new List<int>();
        for (int i = 1; i <= totalAmountOfBattles; i++)
        {
            if (battleRegistry[i] == false)  //battle is unused
            {
                availableBattles.Add(i);
            }
        }
        return availableBattles;
    }
    /// <summary>
    /// Every action in everyObtainableAction gets a registry entry in Awake, so the indexer finds
    /// each one.
    /// </summary>
    List<Action> getAvailableActions() //gets the actions that have NOT been marked yet
    {
        List<Action> availableActions = new List<Action>();
        foreach (Action a in everyObtainableAction)
        {
            if (actionRegistry[a] == false)
            {
                availableActions.Add(a);
            }
        }
        return availableActions;
    }

    public void selectBattle(int battleID) //This is what is called when we decide where to go next
    {
        // Marking comes before the load so the choice is recorded before this scene is replaced.
        markBattle(battleID);
        SceneManager.LoadScene(battleID);
    }
    public void markBattle(int battleID)
    {
        // Marking the same id twice adds it to battlesMarked twice; the dictionary entry just
        // stays true.
        battleRegistry[battleID] = true;
        battlesMarked.Add(battleID);
        currentBattleId = battleID;
    }

    //Genaric function more for testing personally but may be later used for randomizing the battle or adding a new action to the possible options
    public List<int> getUnusedBattles(int ammount = 1) //Battles IDs Are the actually genrated Scene List IDs
    {
        // Returns null, not an empty list, when fewer battles remain than requested. An ammount of
        // 0 returns an empty list.
        List<int> availibleBattles = getAvailableBattles();
        if (availibleBattles.Count < ammount)
        {
            Debug.Log("Asking for more battle options than what is available");
            return null;
        }
        List<int> randomBattlesSelected = new List<int>();
        int randomBattle = 0;
        int currNumOfSelected = 0;
        while (currNumOfSelected < ammount)
        {
            // The int overload excludes the upper bound, so the index is always valid. The
            // candidates are distinct and at least ammount exist, so the redraw loop ends.
            randomBattle = UnityEngine.Random.Range(0, availibleBattles.Count);
            int battle = availibleBattles[randomBattle];
            Boolean val = true;
            for (int i = 0; i < currNumOfSelected; i++)
            {
                if (battle == randomBattlesSelected[i])
                {
                    val = false;
                }
            }
            if (val)
            {
                randomBattlesSelected.Add(battle);
                currNumOfSelected += 1;
            }
        }
        return randomBattlesSelected;
    }

    public List<Action> getUnusedActions(int ammount = 1) //actions are unique resources.
    {
        // Same draw-until-distinct scheme as getUnusedBattles, comparing action references.
        List<Action> availibleActions = getAvailableActions();
        if (availibleActions.Count < ammount)
        {
            Debug.Log("Asking for more action options than what is available");
            return null;
        }
        List<Action> randomActionSelected = new List<Action>();
        int randomAction = 0;
        int currNumOfSelected = 0;
        while (currNumOfSelected < ammount)
        {
            randomAction = UnityEngine.Random.Range(0, availibleActions.Count);
            Action action = availibleActions[randomAction];
            Boolean val = true;
            for (int i = 0; i < currNumOfSelected; i++)
            {
                if (action == randomActionSelected[i])
                {
                    val = false;
                }
            }
            if (val)
            {
                randomActionSelected.Add(action);
                currNumOfSelected += 1;
            }
        }
        return randomActionSelected;
    }


    //overkill for currently refactored stuff
    public List<int> getNextBattle() //battles IDs are actaully genrated scene list indexes
    {
        // Only the next build index is offered. Returns null past the last battle.
        if (currentBattleId + 1 > totalAmountOfBattles)
        {
            return null;
        }
        List<int> next = new List<int>();
        next.Add(currentBattleId + 1);
        return next;
    }
    public void addActionToInventory(Action a) //Currently The true way it works is by going to another screen and selecting a menu action. This just imagines it works for testing
    {
        // Needs an Inventory in the scene; LoadNeededPrefabs creates one if none exists.
        Inventory actionLine = FindObjectOfType<Inventory>();
        actionLine.addAction(a);
        // Marking keeps this action out of later getUnusedActions draws.
        actionRegistry[a] = true;
        actionsAccquired.Add(a);
    }
    public void restartBattle()
    {
        // Reloads the current battle through the fade rather than loading the scene directly.
        TransitionPanel Fader = FindObjectOfType<TransitionPanel>();
        Fader.FadeToScene(currentBattleId);
    }
}
