/*
 * Sets the Shadow effect colour from Colors by theme number, at Start and ThemeChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeTextShadowColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<Shadow>().effectColor = Colors[M_Theme.GetThemeNumber()];
    }
}
