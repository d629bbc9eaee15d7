/*
 * Draws a toggle as a sliding switch by moving the handle's anchors and the fill's right edge to
 * the on side or the off side.
 */
using UnityEngine;

public class SliderToggle : MonoBehaviour
{
    public RectTransform Handle;
    public RectTransform Fill;

    void Awake()
    {
        // The two flips end on the stored value, but each one changes it. The toggle's
        // value-changed listeners therefore run twice and finish on the stored state, so the
        // switch is drawn correctly at start.
        GetComponent<UnityEngine.UI.Toggle>().isOn = !GetComponent<UnityEngine.UI.Toggle>().isOn;
        GetComponent<UnityEngine.UI.Toggle>().isOn = !GetComponent<UnityEngine.UI.Toggle>().isOn;
    }

    public void Toggle()
    {
        bool isOn = GetComponent<UnityEngine.UI.Toggle>().isOn;

        if (isOn)
        {
            // When on, the handle is anchored to the right edge and the fill stretches across the
            // full width. When off, both collapse to the left edge.
            Handle.anchorMin = new Vector2(1, 0);
            Handle.anchorMax = new Vector2(1, 1);
            Fill.anchorMax = new Vector2(1, 1);
        }
        else
        {
            Handle.anchorMin = new Vector2(0, 0);
            Handle.anchorMax = new Vector2(0, 1);
            Fill.anchorMax = new Vector2(0, 1);
        }
    }
}
