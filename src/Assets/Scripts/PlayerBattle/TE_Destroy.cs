/*
 * When fired, destroys the whole GameObject holding its timer.
 */
using UnityEngine;

public class TE_Destroy : TimerEvent
{
    public override void trigger()
    {
        Destroy(this.getTimer().getHolder());
    }
}
