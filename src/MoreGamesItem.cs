/*
 * Represents one entry of the more-games list. Its download button records the click with
 * M_Firebase, renames the button object after the game's name and opens the game's link.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesItem : MonoBehaviour
{
    public string game_url;

    public Text slogan;
    public Text category;
    public Text game_name;
    public Image image_128_128;


    public Button Button_MoreGamesDownload;

    public void MoreGameDownload()
    {
      M_Firebase.I.ButtonClicked("MoreGameDownload: " + game_url);
      Button_MoreGamesDownload.gameObject.name = "Button_MoreGamesDownload(" + game_name.text + ")";
      Application.OpenURL(game_url);
    }
}
