/*
 * Briefly recolors or rescales the robot's sprite and restores it after a delay, using the color
 * and scale captured in Start as the values to return to.
 */
using UnityEngine;

public class RobotBody : MonoBehaviour
{
    private Color NormalColor;
    private Vector3 NormalScale;
    // Start is called before the first frame update
    void Start()
    {
        this.NormalColor = this.GetComponent<SpriteRenderer>().color;
        this.NormalScale = this.transform.localScale;
    }

    public void flashColor(Color c, float duration)
    {
        this.GetComponent<SpriteRenderer>().color = c;
        this.Invoke(nameof(resetColor), duration);
    }

    public void resetColor()
    {
        this.GetComponent<SpriteRenderer>().color = this.NormalColor;
    }

    public void flashScale(float mult, float duration)
    {
        // Resetting to the stored scale rather than dividing by mult means overlapping flashes
        // still end at the original size.
        this.transform.localScale *= mult;
        this.Invoke(nameof(resetScale), duration);
    }

    public void resetScale()
    {
        this.transform.localScale = this.NormalScale;
    }
}
