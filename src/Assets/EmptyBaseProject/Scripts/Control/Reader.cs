using UnityEngine;
using UnityEngine.SceneManagement;

/* As a reminder of the Control Scene setup
 * For the tile grid at the top, these all initialize a lot of tiles each with
 *  a group of Action triggers. These used to pass the Robots until they figured
 *  not to if the action is on cooldown.
 * Now, they'll instead only start if they've got an action to do, and when they're
 *  done they'll say "actionDone" and RunningActions will process that.
 * 
 * Note: All "errors" in the playspace occur when the Main Camera is highlighted.
 */

/* Control Reader
 *  Controlling logic where robots move in a line continuously and activate triggers when passing over them. Additionally,
 *  the left wall condition that expires robots when they've left, as well as controls where the robot is bounded
 *  (i.e. at the far left)
 *  
 *  Note: This is child to a tile (for whatever reason) and is teleported to the transform "bounds" in order to search for where Robots
 *      should teleport around
 */

public class Reader : MonoBehaviour
{
    #region Areas
    /// <summary>
    /// Bounds[0] is the left x the reader returns to, and Bounds[1] is the right x that triggers a
    /// wrap.
    /// </summary>
    protected Vector2 Bounds;
    #endregion

    #region Physics
    public float Speed = 5f;
    protected Rigidbody2D rb;
    protected BoxCollider2D bc;
    #endregion

    // Setup to Firmware Scene
    protected virtual void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        bc = GetComponent<BoxCollider2D>();
        rb.velocity = new Vector2(Speed, 0);
    }

    // Called by Tile_BG
    public void setBounds(Vector2 b)
    {
        Bounds = b;
    }

    // This resets the rigidbody velocity of the objects once they teleport
    //  and uses the ‘bounds’ of the lane to teleport it back if it leaves
    // A note about the height: The Tiles that the robots are children to
    //  are where it gets it's height value.
    protected virtual void Update()
    {
        // While Paused, the collider is also disabled so a stopped reader cannot fire triggers.
        // WillPause keeps moving.
        if (ActivePause.isPaused())
        {
            rb.velocity = new Vector2(0, 0);
            bc.enabled = false;
        }
        else
        {
            rb.velocity = new Vector2(Speed, 0);
            bc.enabled = true;
        }
        // Crossing the right bound moves the reader to the left bound at the same height with z
        // set to 0, and counts as one wrap.
        if (transform.position.x >= Bounds[1])
        {
            transform.position = new Vector3(Bounds[0], transform.position.y, 0);
            readerReset();
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only colliders with a physics material count as action triggers.
        if (col.sharedMaterial && col.TryGetComponent(out Action ac))
        {
            ac.trigger(getRobot());
        }
    }

    /// <summary>
    /// By default each wrap lowers every timer by 1. Subclasses replace this without calling base.
    /// </summary>
    protected virtual void readerReset()
    {
            FindObjectOfType<TimerManager>().DecreaseAllTimers(1);
    }
    public Robot getRobot()
    {
            // Expects the Robot two levels above the reader.
            return transform.parent.parent.gameObject.GetComponent<Robot>();
    }
}
