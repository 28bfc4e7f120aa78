/*
 * Returns hover text that describes the parent Action for the robot chosen in Start.
 */
using UnityEngine;

public class Hoverable_Action : Hoverable
{
    private Action myAction;
    private Robot myRobot;

    /// <summary>
    /// This is private and not serialized, so it stays false, and Start keeps the last robot found
    /// whose friend flag is false.
    /// </summary>
    private bool onFriend;
    private void Start()
    {
        myAction = GetComponentInParent<Action>();
        foreach(Robot r in FindObjectsOfType<Robot>())
        {
            if (r.friend == onFriend)
            {
                myRobot = r;
            }
        }
    }

    public override string hover()
    {
        return myAction.getDescription(myRobot, true);
    }
}
