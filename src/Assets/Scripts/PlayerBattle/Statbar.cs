/*
 * Draws a bar by setting its sprite width to the value's fraction of max times a display length:
 * value 50, max 100 and length 12 give a width of 6.
 */
using UnityEngine;

public class Statbar : MonoBehaviour
{
    private float val;
    private float max;
    private float relativeMax;
    private SpriteRenderer MaxBar;
    private SpriteRenderer CurrentBar;

    void Awake()
    {
        this.CurrentBar = this.GetComponent<SpriteRenderer>();
        if (this.transform.Find("BackgroundBar")) {
            this.MaxBar = this.transform.Find("BackgroundBar").gameObject.GetComponent<SpriteRenderer>();
        }
    }

    public void setMax(float m)
    {
        this.max = m;
        // Until setScalingRelativeMax is called, the width equals the raw value.
        this.relativeMax = m;
    }

    public void setScalingRelativeMax(float m)
    {
        this.relativeMax = m;
        if (this.MaxBar)
        {
            this.MaxBar.size = new Vector2(m, this.MaxBar.size.y);
        }
    }

    public void setVal(float v)
    {
        this.CurrentBar.size = new Vector2(v / this.max * this.relativeMax, this.CurrentBar.size.y);
    }
}
