/*
 * Returns hover text for its object: the parent Action's description for the chosen robot, or the
 * parent robot's status.
 */
using UnityEngine;

public class Hoverable_Robot : Hoverable
{
    private Robot myRobot;
    private Action myAction;

    private bool onFriend;
    private void Start()
    {
        // This stays null when no parent has an Action, and hover then falls back to robot status.
        myAction = GetComponentInParent<Action>();
        foreach (Robot r in FindObjectsOfType<Robot>())
        {
            if (r.friend == onFriend)
            {
                myRobot = r;
            }
        }
    }

    public override string hover()
    {
        if (myAction == null) { return GetComponentInParent<Robot>().getStatus(); } //on a robot itself, show its status
        return myAction.getDescription(myRobot, true);
    }
}
