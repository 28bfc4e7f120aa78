using UnityEngine;

/* As a reminder of the Control Scene setup
 * For the tile grid at the top, these all initialize a lot of tiles each with
 *  a group of Action triggers. These used to pass the Robots until they figured
 *  not to if the action is on cooldown.
 * Now, they'll instead only start if they've got an action to do, and when they're
 *  done they'll say "actionDone" and RunningActions will process that.
 * 
 * Note: All "errors" in the playspace occur when the Main Camera is highlighted.
 */

/* AIReader
 *  Refills the robot's AI stack each time the reader wraps around.
 */

public class AIReader : Reader
{
    public AI AI;
    /// <summary>
    /// Expects a child named "AI" with an AI component on the robot this reader belongs to.
    /// </summary>
    protected override void Start()
    {
        AI = getRobot().gameObject.transform.Find("AI").GetComponent<AI>();
        base.Start();
    }

    /// <summary>
    /// Replaces the base timer decrease, so each wrap of this reader refills the AI stack instead.
    /// </summary>
    protected override void readerReset()
    {
        AI.refillStack();
    }
}
