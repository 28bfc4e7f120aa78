using UnityEngine;

public class Hoverable_Robot : Hoverable
{
    private Robot myRobot;
    private Action myAction;

    private bool onFriend;
    private void Start()
    {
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
        return myAction.getDescription(myRobot, true);
    }
}
