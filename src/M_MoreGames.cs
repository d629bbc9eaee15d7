/*
 * Shows a catalogue of other games and a rotating in-house interstitial ad, built from a JSON list
 * of games. The MoreGamesJsonData setter turns each JSON entry into a GameProperties, and setting
 * each image URL on it starts ImageLoad on the singleton I. ImageLoad fills that entry's sprites
 * and textures later, either from a download or from a base64 PNG cached in PlayerPrefs. Because
 * sprites arrive asynchronously, the availability checks count only entries whose sprites are
 * already set. The catalogue fills scene 8 with one MoreGamesItem per entry, while the panels in
 * scenes 7 and 16 show the eligible entry picked by interstitial_count, which Next and Previous
 * step through with an iTween slide.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class M_MoreGames : MonoBehaviour
{
    #region scene_16_Interstitial
    [Header("scene_16_Interstitial")]
    public Image Scene_16_Interstitial_image_128_128;
    /// <summary>
    /// Gets the 1280x720 sprite of the chosen game; the 720x1280 one is never shown here.
    /// </summary>
    public Image Scene_16_Interstitial_image_intersititial;
    public Text Scene_16_Interstitial_game_name;
    public Text Scene_16_Interstitial_slogan;
    public Text Scene_16_Interstitial_categoty;
    /// <summary>
    /// Filled each time an ad is shown so the download button opens the game currently on screen.
    /// </summary>
    public string Scene_16_Interstitial_game_url;
   
    /// <summary>
    /// Container that the Next and Previous animations slide and rotate; an iTween component on it
    /// means an animation is still running.
    /// </summary>
    public GameObject Scene_16_AnimationCont;
    #endregion

    #region scene_07_Interstitial
    [Header("scene_07_Interstitial")]
    public Image Scene_07_Interstitial_image_128_128;
    public Image Scene_07_Interstitial_image_intersititial;
    public Text Scene_07_Interstitial_game_name;
    public Text Scene_07_Interstitial_slogan;
    public Text Scene_07_Interstitial_categoty;
    public string Scene_07_Interstitial_game_url;
    #endregion

    /// <summary>
    /// Session-only position among the eligible interstitial games; DefineInterstitialAds takes it
    /// modulo their count, so it may grow past the list size, and a negative value wraps to the
    /// last entry.
    /// </summary>
    public int interstitial_count = 0;

    public MoreGamesItem MoreGamesItemPrefab;
    public RectTransform Scene08_MoreGamesContent;
    /// <summary>
    /// Stays null until MoreGamesJsonData is assigned, so every availability check and popup needs
    /// the JSON set first.
    /// </summary>
    private List<GameProperties> _GamePropertiesList;

    #region dostlarimizin_oyunlari_ilanlari

    /// <summary>
    /// Persisted in PlayerPrefs across launches and compared with ourInterstitiallimit to hold back
    /// the in-house interstitial until enough opening attempts have been made.
    /// </summary>
    public int interstitial_open_count
    {
        get { return PlayerPrefs.GetInt("interstitial_open_count", 0); }
        set { PlayerPrefs.SetInt("interstitial_open_count", value); }
    }

    /// <summary>
    /// Expects a JSON array whose entries each carry every key read below, with isInterstitial as a
    /// boolean; the old list is replaced only after the whole array has been read.
    /// </summary>
    public JsonData MoreGamesJsonData   
    {
        set
        {
            List<GameProperties> list = new List<GameProperties>(); 
            for (int i = 0; i < value.Count; i++)
            {
                GameProperties gp = new GameProperties();

                gp.game_name = value[i]["game_name"].ToString();
                gp.game_url = value[i]["game_url"].ToString();

                // Each of these three assignments immediately starts an image load coroutine on
                // M_MoreGames.I, so the sprites are still null when the list is published and fill
                // in as downloads finish.
                gp.image_url_128_128 = value[i]["image_url_128_128"].ToString();
                gp.image_url_1280_720 = value[i]["image_url_1280_720"].ToString();
                gp.image_url_720_1280 = value[i]["image_url_720_1280"].ToString();

                gp.slogan = value[i]["slogan"].ToString();
                gp.category = value[i]["category"].ToString();
                gp.isInterstitial = (bool)(value[i]["isInterstitial"]);

                list.Add(gp);
            }
            GamePropertiesList = list;
        }
    }

    public  List<GameProperties> GamePropertiesList
    {
        get
        {
            return _GamePropertiesList;
        }
        set
        {
            _GamePropertiesList = value;
        }
    }


    /// <summary>
    /// Opens only when at least one game has its small icon loaded, but it then adds a row for
    /// every game in the list, including ones whose sprite is still null.
    /// </summary>
    public void OpenMoreGamesPopup()
    {  
        if (IsAvailableMoreGames())
        {
            M_Menu.I.ChooseSceneMultiple(8 );
            float width = Scene08_MoreGamesContent.transform.parent.GetComponent<RectTransform>().rect.width;
            // Rows are full parent width with a fixed 0.35 aspect; for example, a parent 1000 wide
            // gives 1000x350 cells, and 5 games make the content 1750 tall so the scroll view fits
            // them all.
            float height = width * 0.35f; 
            Scene08_MoreGamesContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height);
            Scene08_MoreGamesContent.sizeDelta = new Vector2(Scene08_MoreGamesContent.sizeDelta.x, height * GamePropertiesList.Count);

            foreach (var item in GamePropertiesList)
            {
                // Scale, position and rotation are reset after reparenting so the layout group
                // controls placement and the prefab's own transform values do not distort the row.
                MoreGamesItem tmpMoreGamesItem = Instantiate(MoreGamesItemPrefab);
                tmpMoreGamesItem.transform.SetParent(Scene08_MoreGamesContent.transform);
                tmpMoreGamesItem.transform.localScale = new Vector3(1, 1, 1);
                tmpMoreGamesItem.transform.localPosition = new Vector3(0, 0, 0);
                tmpMoreGamesItem.transform.localEulerAngles = new Vector3(0, 0, 0);

                tmpMoreGamesItem.game_url = item.game_url;
                tmpMoreGamesItem.slogan.text = item.slogan;
                tmpMoreGamesItem.category.text = item.category;
                tmpMoreGamesItem.game_name.text = item.game_name;
                tmpMoreGamesItem.image_128_128.sprite = item.sprite_128_128;
            }
        }
        else
        {
            M_Response.I.Print(" IsAvailableMoreGames : "+ IsAvailableMoreGames());
        }
    }

    

    public static M_MoreGames I;
    public void CloseMoreGamesPopup()
    {
        // Destroys every MoreGamesItem in the scene, not only the children of the content, so
        // reopening starts from an empty list instead of duplicating rows.
        foreach (MoreGamesItem moreGamesItem in FindObjectsOfType<MoreGamesItem>())
        {
            Destroy(moreGamesItem.gameObject);
        }
        M_Menu.I.GoToBackScene();
    }

    #endregion

    #region Interstitial
    /// <summary>
    /// Fills the scene 7 panel without switching scenes. Both counters advance even when nothing is
    /// shown: the persisted one moves toward the limit, and the session one moves to the next game
    /// for the next display.
    /// </summary>
    public void Scene_07_LoadOurAds()
    {
        if (IsAvailableInterstitial())
        {
            GameProperties gp = DefineInterstitialAds();
            Scene_07_Interstitial_image_128_128.sprite = gp.sprite_128_128;
            Scene_07_Interstitial_image_intersititial.sprite = gp.sprite_1280_720;
            Scene_07_Interstitial_game_name.text = gp.game_name;
            Scene_07_Interstitial_slogan.text = gp.slogan;
            Scene_07_Interstitial_categoty.text = gp.category;

            Scene_07_Interstitial_game_url = gp.game_url;
        }
        // Incremented on every call, so with ourInterstitiallimit 1 the first attempt (count 0)
        // shows nothing and later attempts can show the ad.
        interstitial_open_count++;
        interstitial_count++;
    }

    public void Scene_16_OpenOurInterstitialAdsPopup()
    {
        // Skips everything, including the open counter, when the player has removed ads.
        if (M_Heyzap.I.IsRemoveAds()) return;
        if (IsAvailableInterstitial())
        {
            // Starting from index 0 makes each fresh opening of scene 16 begin with the first
            // eligible game.
            interstitial_count = 0;
            GameProperties gp = DefineInterstitialAds();
            M_Menu.I.ChooseSceneMultiple(16);
            Scene_16_Interstitial_image_128_128.sprite = gp.sprite_128_128;
            Scene_16_Interstitial_image_intersititial.sprite = gp.sprite_1280_720;
            Scene_16_Interstitial_game_name.text = gp.game_name;
            Scene_16_Interstitial_slogan.text = gp.slogan;
            Scene_16_Interstitial_categoty.text = gp.category;

            Scene_16_Interstitial_game_url = gp.game_url;
        }
        interstitial_open_count++;
    }

    /// <summary>
    /// Same as the overload above, run after t seconds through a coroutine on this component.
    /// </summary>
    public void Scene_16_OpenOurInterstitialAdsPopup(float t)
    {
        StartCoroutine(Scene_16_OpenOurInterstitialAdsPopupIE(t));
    }
    public IEnumerator Scene_16_OpenOurInterstitialAdsPopupIE(float t)
    {
        yield return new WaitForSeconds(t);
        Scene_16_OpenOurInterstitialAdsPopup();
    }


    public void Scene_16_OurInterstitialAdsNext()
    {
        // Ignores taps while the previous slide is still animating, so the index cannot jump by
        // more than one per animation.
        if (Scene_16_AnimationCont.GetComponent<iTween>() != null) return;
        StartCoroutine(Scene_16_OurInterstitialAdsNextIE());
    }

    public IEnumerator Scene_16_OurInterstitialAdsNextIE()
    {
        // Slides the card off to the upper right while tilting it, then waits the same 0.25 s so
        // the content swap happens off screen.
        iTween.MoveTo(Scene_16_AnimationCont, iTween.Hash("position", new Vector3(1500, 1000, 0), "time", .25f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        iTween.RotateTo(Scene_16_AnimationCont, iTween.Hash("rotation", new Vector3(0, 0, -90), "time", .25f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        M_Audio.I.Play(EventName.MenuChoose);
        yield return new WaitForSeconds(.25f);

        interstitial_count++;
        GameProperties gp = DefineInterstitialAds();
        // Keeps the current card when the picked entry lacks either sprite.
        if (gp.sprite_128_128 != null && gp.sprite_1280_720 != null)
        {
            Scene_16_Interstitial_image_128_128.sprite = gp.sprite_128_128;
            Scene_16_Interstitial_image_intersititial.sprite = gp.sprite_1280_720;
            Scene_16_Interstitial_game_name.text = gp.game_name;
            Scene_16_Interstitial_slogan.text = gp.slogan;
            Scene_16_Interstitial_categoty.text = gp.category;

            Scene_16_Interstitial_game_url = gp.game_url;
        }

        // Snaps the card to the upper left, mirroring the exit, and animates it back to the centre
        // over 0.5 s so it appears to enter from the other side.
        Scene_16_AnimationCont.transform.localPosition = new Vector3(-1500, 1000, 0);
        Scene_16_AnimationCont.transform.localEulerAngles = new Vector3(0, 0, 90);
        iTween.MoveTo(Scene_16_AnimationCont, iTween.Hash("position", new Vector3(0, 0, 0), "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        iTween.RotateTo(Scene_16_AnimationCont, iTween.Hash("rotation", new Vector3(0, 0, 0), "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
    }

    public void Scene_16_OurInterstitialAdsPrevious()
    {
        if (Scene_16_AnimationCont.GetComponent<iTween>() != null) return;
        StartCoroutine(Scene_16_OurInterstitialAdsPreviousIE());
    }

    public IEnumerator Scene_16_OurInterstitialAdsPreviousIE()
    {
        iTween.MoveTo(Scene_16_AnimationCont, iTween.Hash("position", new Vector3(1500, 1000, 0), "time", .25f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        iTween.RotateTo(Scene_16_AnimationCont, iTween.Hash("rotation", new Vector3(0, 0, -90), "time", .25f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        M_Audio.I.Play(EventName.MenuChoose);
        yield return new WaitForSeconds(.25f);
        // Going below zero is handled by DefineInterstitialAds, which wraps -1 to the last
        // eligible game.
        interstitial_count--;
        GameProperties gp = DefineInterstitialAds();
        if (gp.sprite_128_128 != null && gp.sprite_1280_720 != null)
        {
            Scene_16_Interstitial_image_128_128.sprite = gp.sprite_128_128;
            Scene_16_Interstitial_image_intersititial.sprite = gp.sprite_1280_720;
            Scene_16_Interstitial_game_name.text = gp.game_name;
            Scene_16_Interstitial_slogan.text = gp.slogan;
            Scene_16_Interstitial_categoty.text = gp.category;
            Scene_16_Interstitial_game_url = gp.game_url;
        }
        Scene_16_AnimationCont.transform.localPosition = new Vector3(-1500, 1000, 0);
        Scene_16_AnimationCont.transform.localEulerAngles = new Vector3(0, 0, 90);
        iTween.MoveTo(Scene_16_AnimationCont, iTween.Hash("position", new Vector3(0, 0, 0), "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        iTween.RotateTo(Scene_16_AnimationCont, iTween.Hash("rotation", new Vector3(0, 0, 0), "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
    }

    public void Scene_16_CloseOurInterstitialAdsPopup()
    {
        M_Menu.I.GoToBackScene();
    }

    public void Scene_16_InterstitialDownloadClick()
    {
        // Logs the click with the game URL before opening it in the system handler.
        M_Firebase.I.ButtonClicked("Scene_16_Interstitial: " + Scene_16_Interstitial_game_url);
        Application.OpenURL(Scene_16_Interstitial_game_url);
    }

    public void Scene_07_InterstitialDownloadClick()
    {
        M_Firebase.I.ButtonClicked("Scene_07_Interstitial: " + Scene_07_Interstitial_game_url);
        Application.OpenURL(Scene_07_Interstitial_game_url);
    }

    /// <summary>
    /// Picks from the games with both sprites loaded and marked as interstitial. For example, with
    /// 3 eligible games, a count of 4 gives index 1, and a count of -1 is first reset to 2, giving
    /// index 2. Returns null when none are eligible.
    /// </summary>
    public GameProperties DefineInterstitialAds()
    {
        List<GameProperties> interstitialGames = GamePropertiesList.Where(gp => gp.sprite_1280_720 != null && gp.sprite_128_128 != null && gp.isInterstitial == true).ToList();
        if (interstitialGames.Count > 0)
        {
            if (interstitial_count < 0)
            {
                interstitial_count = interstitialGames.Count - 1;
            }
            return interstitialGames[interstitial_count % (interstitialGames.Count)];
        }
        return null;
    }

    public bool IsAvailableMoreGames()
    {
        // True as soon as any game's small icon has loaded; until then, the catalogue cannot open.
        return GamePropertiesList.Where(gp => gp.sprite_128_128 != null).Count() > 0;
    }
    public bool IsAvailableInterstitial()
    {
        // Needs an eligible game and a persisted open count of at least ourInterstitiallimit; with
        // the default limit 1 and count 0 it returns false.
        return GamePropertiesList.Where(gp => gp.sprite_1280_720 != null && gp.sprite_128_128 != null && gp.isInterstitial == true).Count() > 0
            && !(ourInterstitiallimit > interstitial_open_count);
    }
    /// <summary>
    /// Number of opening attempts that must pass before the in-house interstitial can appear.
    /// </summary>
    public int ourInterstitiallimit = 1;

    public void IsAvailableInterstitialTest()
    {
        M_Response.I.Print("IsAvailableInterstitial : " + IsAvailableInterstitial());
    }
    #endregion

    #region ImageLoad
    /// <summary>
    /// spriteName and texturename pick the GameProperties fields to fill and must match the case
    /// labels in ImageLoadIE; GameProperties passes them with nameof.
    /// </summary>
    public void ImageLoad(GameProperties gp, string image_url, string spriteName, string texturename)
    {
        StartCoroutine(ImageLoadIE(gp, image_url, spriteName, texturename));
    }
    IEnumerator ImageLoadIE(GameProperties gp, string image_url, string spriteName, string texturename)
    {
        Texture2D texture2D = new Texture2D(1, 1);
        Sprite sprite = new Sprite();

        // The cache key is the image URL itself, so a changed URL downloads again, while a changed
        // image behind the same URL keeps showing the cached copy.
        if (PlayerPrefs.GetString("Image_EncodedText_" + image_url, string.Empty) == string.Empty)
        {
            WWW www = new WWW(image_url);
            yield return www;
            Texture2D tmpTexture2D = new Texture2D(1, 1);
            // On a failed download or data that is not an image, sprite stays an empty placeholder
            // and is still assigned below, and nothing is cached, so the next run will try again.
            if (string.IsNullOrEmpty(www.error) && tmpTexture2D.LoadImage(www.bytes))
            {
                // Re-encodes as PNG so the cached bytes load with LoadImage no matter which format
                // the server sent.
                byte[] toByteArray = tmpTexture2D.EncodeToPNG();
                string str = System.Convert.ToBase64String(toByteArray);
                PlayerPrefs.SetString("Image_EncodedText_" + image_url, str);
                
                texture2D = tmpTexture2D;
                sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            }
            www.Dispose();
        }
        else
        {

            // A cache hit is read synchronously within this same frame, so cached images arrive
            // without a network wait.
            byte[] decodeArray = System.Convert.FromBase64String(PlayerPrefs.GetString("Image_EncodedText_" + image_url, string.Empty));
            Texture2D tmpTexture2D = new Texture2D(1, 1);
            tmpTexture2D.LoadImage(decodeArray);
            tmpTexture2D.Apply();
            texture2D = tmpTexture2D;

            sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        }

        // A name that matches no case leaves the GameProperties fields unchanged.
        switch (spriteName)
        {
            case "sprite_128_128":
                gp.sprite_128_128 = sprite;
                break;
            case "sprite_1280_720":
                gp.sprite_1280_720 = sprite;
                break;
            case "sprite_720_1280":
                gp.sprite_720_1280 = sprite;
                break;
        }
        switch (texturename)
        {
            case "texture2D_128_128":
                gp.texture2D_128_128 = texture2D;
                break;
            case "texture2D_1280_720":
                gp.texture2D_1280_720 = texture2D;
                break;
            case "texture2D_720_1280":
                gp.texture2D_720_1280 = texture2D;
                break;
        }
    }
    #endregion


    private void Awake()
    {
        I = this;
    }

}

/// <summary>
/// Holds one game's catalogue data and the sprites and textures that load in after its image URLs
/// are set.
/// </summary>
public class GameProperties : MonoBehaviour
{
    public string game_name;
    public string game_url;
    public string slogan;
    public string category;
    public bool isInterstitial;
    /// <summary>
    /// These backing fields are plain strings; the public properties below add the loading side
    /// effect.
    /// </summary>
    private string _image_url_128_128;
    private string _image_url_1280_720;
    private string _image_url_720_1280;

    public Sprite sprite_128_128;
    public Sprite sprite_1280_720;
    public Sprite sprite_720_1280;

    public Texture2D texture2D_128_128;
    public Texture2D texture2D_1280_720;
    public Texture2D texture2D_720_1280;

    public string image_url_128_128
    {
        get
        {
            return _image_url_128_128;
        }
        set
        {
            _image_url_128_128 = value;
            // Setting the URL starts the load at once through the M_MoreGames singleton, which
            // therefore has to have run Awake already; assigning the same URL again starts another
            // load.
            M_MoreGames.I.ImageLoad(this, _image_url_128_128, nameof(sprite_128_128), nameof(texture2D_128_128));
        }
    }
    public string image_url_1280_720
    {
        get
        {
            return _image_url_1280_720;
        }
        set
        {
            _image_url_1280_720 = value;
            M_MoreGames.I.ImageLoad(this, _image_url_1280_720, nameof(sprite_1280_720), nameof(texture2D_1280_720));
        }
    }
    public string image_url_720_1280
    {
        get
        {
            return _image_url_720_1280;
        }
        set
        {
            _image_url_720_1280 = value;
            M_MoreGames.I.ImageLoad(this, _image_url_720_1280, nameof(sprite_720_1280), nameof(texture2D_720_1280));
        }
    }
}
