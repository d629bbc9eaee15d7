/*
 * Cycles a theme number stored in PlayerPrefs and asks every theme component in the scene to
 * reapply its look. Static helpers read that number either whole or reduced modulo 2, 4 or 8. The
 * popup methods go through M_Menu.
 */
using UnityEngine;

public class M_Theme : MonoBehaviour
{
    private int ThemeCount = 3;

    public static M_Theme I;


    public void ChangeNextTheme()
    {
        // With ThemeCount at 3, the stored number goes 0, 1, 2 and then wraps to 0. A missing key
        // reads as 0, so the first call stores 1.
        PlayerPrefs.SetInt("ThemeNumber", PlayerPrefs.GetInt("ThemeNumber", 0) + 1);

        if (PlayerPrefs.GetInt("ThemeNumber", 0) >= ThemeCount)
        {
            PlayerPrefs.SetInt("ThemeNumber", 0);
        }

        // FindObjectsOfType finds only active objects, so inactive themed objects are not updated
        // by this call.
        foreach (ThemeImageColor t in FindObjectsOfType<ThemeImageColor>())
        {
            t.ThemeChange();
        }

        foreach (ThemeSpriteRendererColor t in FindObjectsOfType<ThemeSpriteRendererColor>())
        {
            t.ThemeChange();
        }

        foreach (ThemeImageSprite t in FindObjectsOfType<ThemeImageSprite>())
        {
            t.ThemeChange();
        }

        foreach (ThemeTextColor t in FindObjectsOfType<ThemeTextColor>())
        {
            t.ThemeChange();
        }

        foreach (ThemeTextMeshColor t in FindObjectsOfType<ThemeTextMeshColor>())
        {
            t.ThemeChange();
        }

        foreach (ThemeTextShadowColor t in FindObjectsOfType<ThemeTextShadowColor>())
        {
            t.ThemeChange();
        }

        foreach (ThemeCameraColor t in FindObjectsOfType<ThemeCameraColor>())
        {
            t.ThemeChange();
        }
    }

    public static int GetThemeNumber()
    {
        return PlayerPrefs.GetInt("ThemeNumber", 0);
    }

    public static int GetThemeNumberMod2()
    {
        // With themes 0 to 2, Mod2 gives 0, 1, 0, while Mod4 and Mod8 return the number unchanged.
        return PlayerPrefs.GetInt("ThemeNumber", 0) % 2;
    }

    public static int GetThemeNumberMod4()
    {
        return PlayerPrefs.GetInt("ThemeNumber", 0) % 4;
    }

    public static int GetThemeNumberMod8()
    {
        return PlayerPrefs.GetInt("ThemeNumber", 0) % 8;
    }

    public void OpenThemePopup()
    {
        M_Menu.I.ChooseSceneMultiple(11);
    }

    public void CloseThemePopup()
    {
        M_Menu.I.GoToBackScene();
    }

    void Awake()
    {
        I = this;
    }
}
