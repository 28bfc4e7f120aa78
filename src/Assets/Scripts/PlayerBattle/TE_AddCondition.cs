/*
 * When fired by its timer, adds the timer's condition amount to the Robot on the timer's holder,
 * and does nothing if either is missing.
 */
using UnityEngine;

public class TE_AddCondition : TimerEvent
{
    private Condition conditionToAdd;

    public override void trigger()
    {
        this.conditionToAdd = this.getTimer().getCondition();
        Robot holder_robot = this.getTimer().getHolder().GetComponent<Robot>();

        if (holder_robot != null && this.conditionToAdd != null) {
            holder_robot.addCondition(this.conditionToAdd);
        }
    }
}
