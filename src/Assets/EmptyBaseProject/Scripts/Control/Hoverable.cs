/*
 * Base class for hover text; subclasses override hover, and this fallback logs and returns a
 * placeholder.
 */
using UnityEngine;

public class Hoverable : MonoBehaviour
{
    public virtual string hover()
    {
        Debug.Log("Base Hover Object Should not be read from");
        return "Base Hover";
    }
}
