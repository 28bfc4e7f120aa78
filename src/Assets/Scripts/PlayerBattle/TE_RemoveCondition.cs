/*
 * When fired, zeroes the Robot's stored amount for the timer's condition name, and skips if the
 * holder has no Robot or there is no condition.
 */
using UnityEngine;

public class TE_RemoveCondition : TimerEvent
{
    private Condition conditionToRemove;

    public override void trigger()
    {
        this.conditionToRemove = this.getTimer().getCondition();
        Robot holder_robot = this.getTimer().getHolder().GetComponent<Robot>();

        if (holder_robot != null && this.conditionToRemove != null) {
            holder_robot.removeCondition(this.conditionToRemove);
        }
    }
}
