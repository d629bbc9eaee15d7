/*
 * Sets the camera background from Colors by theme number, at Start and on ThemeChange.
 */
using UnityEngine;

public class ThemeCameraColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<Camera>().backgroundColor = Colors[M_Theme.GetThemeNumber()];
    }
}
