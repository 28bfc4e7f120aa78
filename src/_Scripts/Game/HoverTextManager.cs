/*
 * Shows one tooltip label with a background through static methods, which reach the instance
 * through a static reference set in Start. Callers change the text, position it, then switch it on
 * or off. Every static call needs Start to have run first, because HoverText is null until then.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HoverTextManager : MonoBehaviour
{
    public string text = "";
    public static HoverTextManager HoverText;
    public Canvas myCanvas;
    public TMP_Text tm;
    public Image TextBG;
    void Start()
    {
        HoverText = this;
        tm = GetComponentInChildren<TMP_Text>();
    }

    public static void changeText(string newText)
    {
        HoverText.text = newText;
        HoverText.tm.text = newText;
        // Forcing a mesh update refreshes textBounds at once, so setPosition can size the
        // background to the new text in the same frame.
        HoverText.tm.ForceMeshUpdate(true);
    }

    public static void displayText()
    {
        HoverText.tm.enabled = true;
        HoverText.TextBG.enabled = true;
    }
    public static void dontDisplayText()
    {
        HoverText.tm.enabled = false;
        HoverText.TextBG.enabled = false;
    }

    public static void setPosition(Vector3 position)
    {
        float width = HoverText.GetComponent<RectTransform>().rect.width;
        // Shifts the tooltip right by its own width so it sits beside the given point.
        HoverText.transform.position = new Vector3(position.x + width, position.y, position.z);
        Debug.Log(HoverText.tm.textBounds.center);
        RectTransform trans = HoverText.TextBG.GetComponent<RectTransform>();
        trans.anchoredPosition = HoverText.tm.textBounds.center;
        // The background is the text bounds plus 10 units on each axis; for example, extents of 40
        // by 12 give a size of 90 by 34.
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, HoverText.tm.textBounds.extents.x * 2 + 10);
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, HoverText.tm.textBounds.extents.y * 2 + 10);
    }
}
