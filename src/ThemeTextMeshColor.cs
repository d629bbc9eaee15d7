/*
 * Sets TextMesh colour from Colors by theme number, at Start and ThemeChange.
 */
using UnityEngine;

public class ThemeTextMeshColor : MonoBehaviour
{
    public Color[] Colors;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<TextMesh>().color = Colors[M_Theme.GetThemeNumber()];
    }
}
