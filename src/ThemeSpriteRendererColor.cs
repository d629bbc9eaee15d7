/*
 * Sets the SpriteRenderer colour from Colors by theme number, at Start and ThemeChange.
 */
using UnityEngine;

public class ThemeSpriteRendererColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<SpriteRenderer>().color = Colors[M_Theme.GetThemeNumber()];
    }
}
