/*
 * Sets the Text colour from Colors by theme number, at Start and on ThemeChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeTextColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<Text>().color = Colors[M_Theme.GetThemeNumber()];
    }
}
