/*
 * Sets the Image colour from Colors by theme number, at Start and on ThemeChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeImageColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<Image>().color = Colors[M_Theme.GetThemeNumber()];
    }
}
