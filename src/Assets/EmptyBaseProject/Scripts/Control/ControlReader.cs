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

/* ControlReader
 *  Controlling logic where robots move in a line continuously and activate triggers when passing over them. Additionally,
 *  the left wall condition that expires robots when they've left, as well as controls where the robot is bounded
 *  (i.e. at the far left)
 *  
 *  Note: This is child to a tile (for whatever reason) and is teleported to the transform "bounds" in order to search for where Robots
 *      should teleport around
 */

public class ControlReader : Reader
{
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// One wrap of the control reader is one cycle. A pending WillPause becomes Paused, then
    /// conditions and action statuses advance. The base timer decrease does not run here.
    /// </summary>
    protected override void readerReset()
    {
        ActivePause.controlReaderReset();
        BattleHelper.endCycle();
    }
}
