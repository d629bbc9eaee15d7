/*
 * Sets the Image sprite from Sprites by theme number, at Start and on ThemeChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeImageSprite : MonoBehaviour
{
    public Sprite[] Sprites;

    void Start()
    {
        ThemeChange();
    }

    public void ThemeChange()
    {
        GetComponent<Image>().sprite = Sprites[M_Theme.GetThemeNumber()];
    }
}
