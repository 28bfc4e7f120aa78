/*
 * Runs the end of a battle. Start picks two unused reward actions and the battle options from
 * GameManager, and finds the player robot. When a robot dies it calls playerWin or playerLose,
 * which freeze time and show the win or lose box. The static roundDone flag lets only the first
 * result count. In the win box, child 0 holds the reward buttons and child 1 appears only after a
 * reward is chosen, and only when BattleOptions is null.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleGamestate : MonoBehaviour
{
    /* static battlegame parameters and data */
    public static BattleGamestate Singleton;
    public List<Action> RewardOptions;
    public List<int> BattleOptions;
    public SpriteRenderer tintBlack;
    public Robot player;
    public GameObject loseBox;
    public GameObject winBox;
    public static bool roundDone;
    public bool streamlinedCont;

    private void Start()
    {
        Singleton = this;
        Singleton.tintBlack.enabled = false;
        // Time.timeScale is global and survives scene loads, so the zero left by the last win or
        // loss must be undone here.
        Time.timeScale = 1;
        Singleton.loseBox.SetActive(false);
        Singleton.winBox.SetActive(false);
        // WinSequence reads entries 0 and 1, so this list needs at least two actions.
        Singleton.RewardOptions = FindObjectOfType<GameManager>().getUnusedActions(2);

        if (Singleton.streamlinedCont)
        {
            Singleton.BattleOptions = FindObjectOfType<GameManager>().getNextBattle();
        }
        else
        {
            Singleton.BattleOptions = FindObjectOfType<GameManager>().getUnusedBattles(2);
        }


        // If more than one robot is a friend, the last one found becomes the player.
        foreach(Robot rob in FindObjectsOfType<Robot>())
        {
            if(rob.friend)
            {
                player = rob;
            }
        }
        roundDone = false;
    }

    /* These funcs are called by the robot dying! */
    public static void playerWin()
    {
        // The first call ends the round. A later win or loss, such as both robots dying, does
        // nothing.
        if (roundDone)
            return;
        Time.timeScale = 0;
        WinSequence();
        roundDone = true;
    }
    public static void playerLose()
    {
        if (roundDone)
            return;
        Time.timeScale = 0;
        LoseSequence();
        roundDone = true;
    }

    /* Everything below this is GUI stuff */
    public static void LoseSequence()
    {
        Singleton.tintBlack.enabled = true;
        Singleton.loseBox.SetActive(true);
        Singleton.loseBox.transform.GetChild(0).gameObject.SetActive(true);
    }
    public static void WinSequence()
    {
        Singleton.tintBlack.enabled = true;
        Singleton.winBox.SetActive(true);
        Transform ButtSpace = Singleton.winBox.transform.GetChild(0);
        ButtSpace.gameObject.SetActive(true);
        string desc1 = Singleton.getButtonDescription(Singleton.RewardOptions[0]);
        string desc2 = Singleton.getButtonDescription(Singleton.RewardOptions[1]);
        Debug.Log(desc1);
        // The first two TMP_Text found under the button area, in hierarchy order, get the two
        // reward descriptions.
        TMP_Text[] buttonNames = ButtSpace.GetComponentsInChildren<TMP_Text>();
        buttonNames[0].text = desc1;
        buttonNames[1].text = desc2;
        Singleton.winBox.transform.GetChild(1).gameObject.SetActive(false);
    }
    /// <summary>
    /// Builds lines such as "Name:\n", then the description, then "Can Hold 2 At A Time\n" and
    /// "Replenishes Every 3 Cycles\n". An exhausting action adds "Exhausts after 1 Use(s)\n".
    /// </summary>
    public string getButtonDescription(Action ac)
    {
        string output = "";
        output = output + ac.Name + ":\n";
        output = output + ac.Description + "\n";
        output = output + "Can Hold " + ac.getStatus().amountCanHave.ToString() + " At A Time\n";
        output = output + "Replenishes Every " + ac.getStatus().energyRequiredForNew.ToString() + " Cycles\n";
        if(ac.getStatus().isExhaustive)
        {
            output = output + "Exhausts after " + ac.getStatus().startingExhaustCount.ToString() + " Use(s)\n";
        }
        return output;
    }
    // * Used by the win sequence *
    public void pressActionButton(int num)
    {
        // num indexes RewardOptions and should be 0 or 1, matching the two buttons filled in
        // WinSequence.
        FindObjectOfType<GameManager>().addActionToInventory(Singleton.RewardOptions[num]);
        cont();
    }
    public void pressBattleButton(int num)
    {
        FindObjectOfType<GameManager>().selectBattle(Singleton.BattleOptions[num]);
    }

    // * Used by the loss sequence *
    public void restartBattle()
    {
        FindObjectOfType<GameManager>().restartBattle();

    }

    /// <summary>
    /// Hides the reward buttons, and shows the next panel only when no battle options were loaded.
    /// </summary>
    public static void cont()
    {
        Singleton.winBox.transform.GetChild(0).gameObject.SetActive(false);
        if (Singleton.BattleOptions == null)
        {
            Singleton.winBox.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

}
