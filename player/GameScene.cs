/*
 * Builds the game's whole object tree in code and fills the managers' public fields the way they
 * would be set in the editor, then returns the root still inactive for the caller to activate. The
 * root and a separate Prefabs holder start inactive, so the components' Awake, Start and Update do
 * not run while fields are still being wired. Node creates and parents an object with its
 * components. Add returns a component, or the object's own RectTransform. Fill uses reflection to
 * create an object for each still-null public field whose name has a given prefix. Prefab objects
 * live under the holder, which Build never activates.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The scene, built in code and wired as the inspector would, before it is activated.
public static class GameScene
{
    /// <summary>
    /// The position of a name is its screen number: index 5 becomes "Scene_05_Settings" through the
    /// {i:00} format, and Build refers to screens by the same index (s[2] game, s[5] settings,
    /// s[17] daily rewards), so reordering this list moves every screen.
    /// </summary>
    static readonly string[] ScreenNames = { "Loading", "Home", "Game", "Pause", "Restart", "Settings", "Store", "Exit",
        "MoreGames", "RateUs", "Test", "Theme", "Spare", "GameOver", "Info", "PhotoShare", "OurInterstitial", "DailyRewards" };

    public static GameObject Build()
    {
        Application.identifier = "com.example.game";
        var scene = new GameObject("Scene");
        scene.SetActive(false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Every manager sits on this one object, so each GetComponent call below finds its manager
        // there.
        GameObject managers = Node("GameManager", scene.transform, typeof(M_Menu), typeof(M_Game), typeof(M_Audio), typeof(M_Coin),
            typeof(M_Color), typeof(M_Date), typeof(M_Exit), typeof(M_GPGS), typeof(M_Heyzap), typeof(M_MoreGames), typeof(M_Onesignal),
            typeof(M_Response), typeof(M_SaveGame), typeof(M_Score), typeof(M_Settings), typeof(M_Stars), typeof(M_Store), typeof(M_Theme),
            typeof(M_IAP), typeof(M_Firebase), typeof(M_Share));
        Transform canvas = Node("Canvas", scene.transform).transform;
        Transform[] s = ScreenNames.Select((n, i) => Node($"Scene_{i:00}_{n}", canvas).transform).ToArray();
        // M_Menu gets the screens in the same index order as ScreenNames.
        managers.GetComponent<M_Menu>().SceneArray = s.Select(t => t.gameObject).ToArray();

        Node("LoadingText", s[0], typeof(Text), typeof(LoadingText));
        // Ten colours with i from 0 to 9, for example i = 3 gives (0.3, 0.7, 0.5).
        managers.GetComponent<M_Color>().Colors = Enumerable.Range(0, 10).Select(i => new Color(i / 10f, 1 - i / 10f, 0.5f)).ToArray();
        // The order is fixed: the home screen's text comes first, then the game screen's.
        managers.GetComponent<M_Coin>().CoinText = new[] { Add<Text>("CoinText_Home", s[1]), Add<Text>("CoinText_Game", s[2]) };
        var score = managers.GetComponent<M_Score>();
        score.ScoreText = new[] { Add<Text>("ScoreText", s[2]) };
        score.BestScoreText = new[] { Add<Text>("BestScoreText", s[1]) };
        var gpgs = managers.GetComponent<M_GPGS>();
        gpgs.SignInOutImages = new[] { Add<Image>("SignInOutImage", s[1]) };
        // Index 0 is the "SignOut" sprite and index 1 is the "SignIn" sprite.
        gpgs.SignInOutSprites = new[] { Blank("SignOut"), Blank("SignIn") };
        Add<Button>("ButtonGoToTestScene", s[1]);
        Node("ImageRandomColor", s[1], typeof(Image), typeof(ImageRandomColor));
        Node("TextRandomColor", s[1], typeof(Text), typeof(TextRandomColor));

        var heyzap = managers.GetComponent<M_Heyzap>();
        heyzap.bannerTestImage = Add<RectTransform>("BannerTestImage", canvas);
        heyzap.bannerBottomChangeArray = new[] { (RectTransform)s[1], (RectTransform)s[2] };
        Node("FPSCounter", canvas, typeof(FPSCounter)).GetComponent<FPSCounter>().gs = new GUIStyle();
        Themes(scene.transform, canvas);

        // The game screen: boxes, balls, power-ups and the game area between the edge colliders.
        Transform left = Node("EdgeColliderLeft", s[2]).transform, right = Node("EdgeColliderRight", s[2]).transform;
        // The edges sit 6 units apart, at x = -3 and x = 3 inside the game screen, and
        // GameContScaleSetup gets both.
        left.localPosition = new Vector3(-3, 0, 0);
        right.localPosition = new Vector3(3, 0, 0);
        var area = Add<GameContScaleSetup>("GameCont", s[2]);
        area.EdgeColliderLeft = left;
        area.EdgeColliderRight = right;
        for (int i = 1; i <= 3; i++)
        {
            var box = Add<Box>("Box" + i, area.transform);
            // Each box is placed 1.37 right of and 1 below the last one: i = 1 gives (-1.63,
            // 3.25), i = 2 gives (-0.26, 2.25) and i = 3 gives (1.11, 1.25).
            box.transform.localPosition = new Vector3(i * 1.37f - 3, 4.25f - i, 0);
            box.AnimationCont = Node("AnimationCont", box.transform);
            box.CubeRenderer = Add<MeshRenderer>("Cube", box.AnimationCont.transform);
            // Two fresh materials per cube, so each box's renderer has materials of its own.
            box.CubeRenderer.materials = new[] { new Material(), new Material() };
            box.BoxNumberText = Add<TextMesh>("BoxNumberText", box.AnimationCont.transform);
        }
        Node("Ball", area.transform).tag = "Ball";
        Node("BottomCollider", area.transform, typeof(BottomColliderScript));
        // The x position comes from the length of the type name, all at y = -1.05: ExtraBall (9
        // letters) is at -1.1, PowerUpRandomDirection (22) at 0.2, PowerUpLineBreakerVertical (26)
        // at 0.6 and PowerUpLineBreakerHorizontal (28) at 0.8.
        foreach (Type t in new[] { typeof(ExtraBall), typeof(PowerUpRandomDirection), typeof(PowerUpLineBreakerHorizontal), typeof(PowerUpLineBreakerVertical) })
            Node(t.Name, area.transform, t).transform.localPosition = new Vector3(t.Name.Length / 10f - 2, -1.05f, 0);

        // Settings: the two slider toggles call SliderToggle.Toggle and the mixer switch.
        var settings = managers.GetComponent<M_Settings>();
        settings.audioMixer = new AudioMixer { name = "AudioMixer" };
        foreach (string n in new[] { "Music", "SoundFX" })
        {
            GameObject g = Node(n + "Toggle", s[5], typeof(Toggle), typeof(SliderToggle));
            var toggle = g.GetComponent<Toggle>();
            var slider = g.GetComponent<SliderToggle>();
            // isOn is set before any listener is added, so this first value triggers neither the
            // slider nor the settings call.
            toggle.isOn = true;
            slider.Handle = Add<RectTransform>("Handle", g.transform);
            slider.Fill = Add<RectTransform>("Fill", g.transform);
            // Listeners run in the order they were added: the slider moves first, then the
            // settings method chosen by n. Each loop pass captures its own n and toggle.
            toggle.onValueChanged.AddListener(v => slider.Toggle());
            toggle.onValueChanged.AddListener(v => (n == "Music" ? (Action<Toggle>)settings.MusicOnOffSliderToggle : settings.SoundFXOnOffSliderToggle)(toggle));
        }
        Add<Button>("Button_05_Info", s[5]);
        Add<Button>("ButtonCloseTestScene", s[10]);
        Add<Button>("Button_14_CloseInfoPopup", s[14]);
        managers.GetComponent<M_Response>().responseInputField = Add<InputField>("ResponseInputField", s[10]);

        var store = managers.GetComponent<M_Store>();
        // Fill must run first, because it creates Scene06_StoreContent, which the next line uses.
        Fill(store, Viewport(s[6]), "Scene06_");
        store.Scene06_StoreContent.gameObject.AddComponent<GridLayoutGroup>();
        store.RemoveAdsSprite = Blank("RemoveAdsSprite");
        store.BuyCoinSprite = Blank("BuyCoinSprite");
        store.IAPItemPrefab = Prefab<IAPItem>(prefabs.transform);

        var exit = managers.GetComponent<M_Exit>();
        // An empty prefix fills every null object field of M_Exit, including
        // Scene_07_OurInterstitialAdsCont, which the next line needs as a parent.
        Fill(exit, s[7], "");
        var more = managers.GetComponent<M_MoreGames>();
        Fill(more, exit.Scene_07_OurInterstitialAdsCont.transform, "Scene_07_");
        // Set by hand first, so the Fill below finds this field non-null, keeps it, and puts the
        // other Scene_16_ objects under it.
        more.Scene_16_AnimationCont = Node("Scene_16_AnimationCont", s[16]);
        Fill(more, more.Scene_16_AnimationCont.transform, "Scene_16_");
        Fill(more, Viewport(s[8]), "Scene08_");
        more.Scene08_MoreGamesContent.gameObject.AddComponent<GridLayoutGroup>();
        more.MoreGamesItemPrefab = Prefab<MoreGamesItem>(prefabs.transform);

        Fill(managers.GetComponent<M_Stars>(), s[9], "");
        Transform stars = Node("Stars", s[9]).transform;
        // Five objects, Star1 to Star5, each with a child image named "Filled".
        for (int i = 1; i <= 5; i++) Add<Image>("Filled", Node("Star" + i, stars).transform);

        var date = managers.GetComponent<M_Date>();
        Fill(date, s[17], "");
        date.RewardDay_prefab = Prefab<RewardDay>(prefabs.transform);

        var audio = managers.GetComponent<M_Audio>();
        // One sound object per EventName name. They sit under the inactive Prefabs holder, and SA
        // gets the same length with every slot still empty.
        audio.SoundsArray = Enum.GetNames(typeof(EventName)).Select(n => Node("Sound_" + n, prefabs.transform, typeof(AudioSource), typeof(DestroyGO)).GetComponent<AudioSource>()).ToArray();
        audio.SA = new AudioSource[audio.SoundsArray.Length];
        return scene;
    }

    // One of each Theme* component, with a value for each of the three themes.
    static void Themes(Transform scene, Transform canvas)
    {
        // Each array below has three entries, so the theme number used as an index must be 0, 1 or
        // 2.
        Color[] colors = { new Color(1, 1, 1), new Color(0.1f, 0.1f, 0.1f), new Color(0.2f, 0.3f, 0.6f) };
        Node("Main Camera", scene, typeof(Camera), typeof(ThemeCameraColor)).GetComponent<ThemeCameraColor>().Colors = colors;
        Node("ThemeImage", canvas, typeof(Image), typeof(ThemeImageColor)).GetComponent<ThemeImageColor>().Colors = colors;
        Node("ThemeSprite", canvas, typeof(Image), typeof(ThemeImageSprite)).GetComponent<ThemeImageSprite>().Sprites = new[] { Blank("Light"), Blank("Dark"), Blank("Blue") };
        Node("ThemeSpriteRenderer", canvas, typeof(SpriteRenderer), typeof(ThemeSpriteRendererColor)).GetComponent<ThemeSpriteRendererColor>().Colors = colors;
        Node("ThemeText", canvas, typeof(Text), typeof(ThemeTextColor)).GetComponent<ThemeTextColor>().Colors = colors;
        Node("ThemeTextMesh", canvas, typeof(TextMesh), typeof(ThemeTextMeshColor)).GetComponent<ThemeTextMeshColor>().Colors = colors;
        Node("ThemeShadow", canvas, typeof(Shadow), typeof(ThemeTextShadowColor)).GetComponent<ThemeTextShadowColor>().Colors = colors;
    }

    /// <summary>
    /// The object is parented before its components are added, so they start out under the inactive
    /// root. Components are added in the order given.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    static T Add<T>(string name, Transform parent) where T : Component => (T)Add(name, parent, typeof(T));

    // A RectTransform is the object's own transform.
    static Component Add(string name, Transform parent, Type type)
    {
        // Asking for RectTransform gives the object's own transform and adds nothing.
        return type == typeof(RectTransform) ? Node(name, parent).transform : Node(name, parent).AddComponent(type);
    }

    // Missing art is a blank placeholder.
    static Sprite Blank(string name)
    {
        // A 1×1 texture with its pivot at the centre.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Transform Viewport(Transform screen)
    {
        var viewport = Add<RectTransform>("Viewport", screen);
        viewport.sizeDelta = new Vector2(1000, 1600);
        return viewport;
    }

    // Fills each empty object field whose name starts with prefix by an object named after it.
    static void Fill(Component owner, Transform parent, string prefix)
    {
        // Only public instance fields with the prefix that are still null are filled, so values
        // set earlier survive and a second call creates nothing new. An empty prefix matches every
        // field. GameObject fields get a new object, and other component fields get an object
        // carrying that component. Fields typed as a MonoBehaviour are left as they are.
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.Name.StartsWith(prefix) && f.GetValue(owner) == null))
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(owner, Node(f.Name, parent));
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
                f.SetValue(owner, Add(f.Name, parent, f.FieldType));
        }
    }

    // A prefab is kept out of the live scene, under an inactive holder.
    static T Prefab<T>(Transform holder) where T : MonoBehaviour
    {
        // The prefab is named after its type, and its own object fields are created as its
        // children.
        var prefab = Add<T>(typeof(T).Name, holder);
        Fill(prefab, prefab.transform, "");
        return prefab;
    }
}
