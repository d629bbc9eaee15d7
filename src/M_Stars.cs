/*
 * Runs the rate-us popup. The tapped star sets a rating, stored under StarInt in PlayerPrefs, and
 * the stars up to it are filled. A rating of four or more opens the app's store page, and the
 * popup then shows a thank-you and closes after two seconds. OpenStarPopup resets the heading,
 * which lets taps count again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class M_Stars : MonoBehaviour
{
    public Text Scene_09_Text;

    public int StarNumber
    {
        get { return PlayerPrefs.GetInt("StarInt", 0); }
        set { PlayerPrefs.SetInt("StarInt", value); }
    }

    public static M_Stars I;

    public void OpenStarPopup()
    {
        Scene_09_Text.text = "Rate Us!";
        M_Menu.I.ChooseSceneMultiple(9);
    }
    public void CloseStarPopup()
    {
        M_Menu.I.GoToBackScene();
    }

    public void StarClick(Transform t)
    {
        StartCoroutine(StarClickIE(t));
    }

    IEnumerator StarClickIE(Transform t)
    {
        // A tap while the thanks text shows is ignored, so the popup closes only once.
        if (Scene_09_Text.text == "Thanks!")
        {
            yield break;
        }

        // The rating is the star's position among its siblings plus one, so the third star gives
        // 3. The loop expects five stars under one parent, each with its fill as its first child.
        StarNumber = t.GetSiblingIndex() + 1;
        for (int i = 0; i < 5; i++)
        {
            if (i < StarNumber)
            {
                t.parent.GetChild(i).GetChild(0).localScale = new Vector3(1, 1, 1);
            }
            else
            {
                t.parent.GetChild(i).GetChild(0).localScale = new Vector3(0, 0, 0);
            }
        }

        if (StarNumber >= 4)
        {


            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }


        Scene_09_Text.text = "Thanks!";
        yield return new WaitForSeconds(2f);
        CloseStarPopup();
    }

    void Awake()
    {
        I = this;
    }
}
