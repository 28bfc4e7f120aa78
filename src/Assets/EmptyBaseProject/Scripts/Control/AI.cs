/*
 * Fills the robot's action stack with actions drawn at random, weighted by the personality picked
 * by pNum, and does it again whenever refillStack is called.
 */
using System;
using TMPro;
using UnityEngine;

public class AI : MonoBehaviour
{
    public Action[] actions;
    public Stack stack;
    private AIData.AIPersonality personality;
    public int pNum;
    public string personalityName;

    private void Start()
    {
        personality = AIData.getAPersonality(pNum);
        personalityName = personality.name;
        refillStack();
    }

    public void refillStack()
    {
        if (!stack.isReady())
        {
            // Retries after one frame's worth of seconds until the stack reports ready, then
            // clears it and fills slots until firstEmptySlot returns null.
            Invoke(nameof(refillStack), Time.deltaTime);
            return;
        }
        stack.clearSlots();
        while (stack.firstEmptySlot() != null)
        {
            stack.firstEmptySlot().setAction(AIData.stochasticActionChoice(personality));
        }
    }
}
