/*
 * Checks banner layout, network and in-house interstitials, rewarded video, remote settings, the
 * more-games list and the in-app store. Each test drives the player through GameTest's Run lines
 * and asserts on panel offsets, the panel stack string, log text and PlayerPrefs. Every test
 * instance gets its own temp folder, which Dispose deletes. Png and NotImage write files there and
 * return file URIs, Game turns them into one game's JSON entry, and Remote writes the full remote
 * file whose path Start passes on. Offsets and Vars read several live values into one array so a
 * single Assert.Equal compares them all.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AdsStoreTests : GameTest, IDisposable
{
    // 50 * 1080 / 320: a 320x50 banner in canvas units.
    static readonly float[] Up = { 168.75f, 168.75f, 168.75f }, Down = { 0f, 0f, 0f };
    const string N16 = "Scene_16_Interstitial_game_name", N07 = "Scene_07_Interstitial_game_name";
    /// <summary>
    /// xUnit makes a new instance for every test, so each test writes into a fresh, randomly named
    /// folder and never sees another test's images or remote file.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// Deletes the folder recursively after the test, together with every image and remote file
    /// written into it.
    /// </summary>
    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// Builds a 33-byte buffer: the fixed 16-byte prefix, then width and height as big-endian
    /// 32-bit integers at bytes 16 and 20, with the last 9 bytes left zero. The tests read these
    /// sizes back as texture width and height; PngBytes(64, 32) later yields a 64x32 texture.
    /// </summary>
    static byte[] PngBytes(int w, int h)
    {
        var b = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
        BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(16), w);
        BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(20), h);
        return b;
    }

    string Png(int w, int h)
    {
        // The file name comes from the size, so calling Png(128, 128) twice rewrites the same file
        // and returns the same URI. This lets the remote-settings test rebuild the PlayerPrefs
        // key.
        string path = Path.Combine(dir, w + "x" + h + ".png");
        File.WriteAllBytes(path, PngBytes(w, h));
        return new Uri(path).AbsoluteUri;
    }

    // A server's error page under an image's name.
    string NotImage()
    {
        string path = Path.Combine(dir, "missing.png");
        File.WriteAllText(path, "<html>404 Not Found</html>");
        return new Uri(path).AbsoluteUri;
    }

    string Game(string name, bool ok = true, bool ad = true)
    {
        // A failing game points all three image fields at the same HTML file, so every image of
        // that game fails to load.
        string[] img = ok ? new[] { Png(128, 128), Png(720, 1280), Png(1280, 720) } : Enumerable.Repeat(NotImage(), 3).ToArray();
        // Names go into the JSON unescaped, so they must not hold quotes or backslashes. The ad
        // flag sets isInterstitial, and a game with false is skipped by the in-house interstitial
        // panels.
        return $"{{\"game_name\":\"{name}\",\"game_url\":\"https://games.example/{name}\",\"image_url_128_128\":\"{img[0]}\",\"image_url_720_1280\":\"{img[1]}\","
            + $"\"image_url_1280_720\":\"{img[2]}\",\"slogan\":\"{name} slogan\",\"category\":\"{name} cat\",\"isInterstitial\":{(ad ? "true" : "false")}}}";
    }

    string Remote(int limit, int mod, params string[] games)
    {
        string path = Path.Combine(dir, "remote.json");
        // limit feeds ourInterstitiallimit and mod feeds showInterstitialGameOverMod. The other ad
        // variables are fixed; bannerAutoShow 0 keeps the banner from showing on its own.
        // InAppList names two products.
        File.WriteAllText(path, "{\"MoreGames\":[" + string.Join(",", games) + "],\"AdVariables\":{\"ourInterstitiallimit\":" + limit + ",\"showInterstitialGameOverMod\":" + mod
            + ",\"bannerAutoShow\":0,\"bannerDelay\":2.5,\"gameoverRewardedAdsLimit\":2,\"gameoverScorePercentageCoin\":20,\"gameoverNewBestScoreReward\":30},"
            + "\"InAppList\":[{\"product_id\":\"removeads\",\"product_type\":\"non_consumable\"},{\"product_id\":\"buycoin500\",\"product_type\":\"consumable\"}]}");
        return path;
    }

    static RectTransform Rt(string name) => (RectTransform)Find(name).transform;
    /// <summary>
    /// The order is banner image y, then the home panel's bottom offset, then the game panel's,
    /// matching the Up and Down arrays.
    /// </summary>
    static float[] Offsets() => new[] { Rt("BannerTestImage").anchoredPosition.y, Rt("Scene_01_Home").offsetMin.y, Rt("Scene_02_Game").offsetMin.y };
    /// <summary>
    /// The order of the seven values matters: Remote(3, 4) yields 4, 0, 2.5, 2, 20, 30, 3, with mod
    /// first and the in-house limit last.
    /// </summary>
    static float[] Vars() => new float[] { M_Variables.showInterstitialGameOverMod, M_Variables.bannerAutoShow, M_Variables.bannerDelay, M_Variables.gameoverRewardedAdsLimit,
        M_Variables.gameoverScorePercentageCoin, M_Variables.gameoverNewBestScoreReward, M_MoreGames.I.ourInterstitiallimit };
    static string Names() => string.Join("|", M_MoreGames.I.GamePropertiesList.Select(g => g.game_name));
    /// <summary>
    /// Counts occurrences by splitting: a log with two matches splits into three parts, giving 2.
    /// </summary>
    int Count(string s) => Log.Split(s).Length - 1;

    [Fact]
    public void BannerLiftsPanelsAndHidingLowersThem()
    {
        // After the default start everything is still at 0; one more second lifts the banner and
        // both panels by 168.75.
        Start();
        Assert.Equal(Down, Offsets());
        Run("wait 1");
        Assert.Equal(Up, Offsets());
        Run("M_Heyzap.HideBanner");
        Assert.Equal(Down, Offsets());
        // With isBannerAnimated set, showing the banner moves the panels gradually. At 0.2 s the
        // home panel sits strictly between the two ends, and by 0.6 s it is fully up.
        M_Heyzap.I.isBannerAnimated = true;
        Run("M_Heyzap.ShowBanner", "wait 0.2");
        Assert.InRange(Offsets()[1], 1f, 160f);
        Run("wait 0.4");
        Assert.Equal(Up, Offsets());
        Run("M_Heyzap.DestroyBanner", "wait 0.6");
        Assert.Equal(Down, Offsets());
        Assert.False(M_Heyzap.I.IsBannerLoaded());
        // The size toggle switches to a layout with the banner image at 0 and both panels at 100;
        // a second call returns everything to 0.
        Run("M_Heyzap.SetSizeToogleTest");
        Assert.Equal(new[] { 0f, 100f, 100f }, Offsets());
        Run("M_Heyzap.SetSizeToogleTest");
        Assert.Equal(Down, Offsets());
    }

    [Fact]
    public void GameOverShowsNetworkAdEveryModthElseOurPopup()
    {
        // Limit 1 and mod 2. After one normal load-and-show, the first game-over call shows no
        // network ad and the second does. The third opens no panel, and the fourth opens in-house
        // panel 16.
        Start(remote: Remote(1, 2, Game("A")));
        Run("wait 0.6", "M_Heyzap.LoadInterstitial", "M_Heyzap.ShowInterstitial", "M_Heyzap.LoadInterstitial", "M_Heyzap.ShowInterstitialGameOver");
        Assert.Equal(1, Count("interstitial shown"));
        Run("M_Heyzap.ShowInterstitialGameOver");
        Assert.Equal(2, Count("interstitial shown"));
        Run("M_Heyzap.ShowInterstitialGameOver");
        Assert.Equal("(1)", Stack);
        Run("M_Heyzap.ShowInterstitialGameOver");
        Assert.Equal("(1,16)", Stack);
    }

    [Fact]
    public void RewardedVideoContinuesOnlyWhenFinished()
    {
        Start();
        // With no video loaded the request does nothing and the continue panel (4,13) stays open.
        // After a load the video reports available, and once watched the player returns to the
        // game scene (2).
        Run("wait 0.6", "M_Menu.ChooseScene 4 13", "M_Heyzap.ShowIncentivized AdWatchedToContinue");
        Assert.Equal("(4,13)", Stack);
        Run("M_Heyzap.LoadIncentivized", "M_Heyzap.IsAvailableIncentivized", "M_Heyzap.ShowIncentivized AdWatchedToContinue");
        Assert.Contains("=> True", Log);
        Assert.Equal("(2)", Stack);
        // A video shown for another tag completes but changes no scene. With ViewerSkips set, the
        // next video is skipped, so the player stays on (4,13). Only two completions are logged,
        // and the rewarded counter stays 1.
        Run("M_Heyzap.LoadIncentivized", "M_Heyzap.ShowIncentivized Other");
        HZIncentivizedAd.ViewerSkips = true;
        Run("M_Heyzap.LoadIncentivized", "M_Heyzap.ShowIncentivized AdWatchedToContinue");
        Assert.Equal("(4,13)", Stack);
        Assert.Equal(2, Count("incentivized_result_complete"));
        Assert.Equal(1, M_Game.I.gameoverRewardedAdsCounter);
    }

    [Fact]
    public void RemoteSettingsComeFromTheFileElseTheBuiltInJson()
    {
        // Game B is not an interstitial but still appears in the list. Waiting 5 s lets the images
        // download and IAP initialise.
        Start(remote: Remote(3, 4, Game("A"), Game("B", ad: false)));
        Run("wait 5");
        Assert.Equal(new[] { 4f, 0, 2.5f, 2, 20, 30, 3 }, Vars());
        Assert.Equal("A|B", Names());
        // A downloaded image is stored in PlayerPrefs as base64, under a key built from its URL.
        Assert.Equal(Convert.ToBase64String(PngBytes(128, 128)), PlayerPrefs.GetString("Image_EncodedText_" + Png(128, 128)));
        Assert.Contains("IAP initialized: 2 products", M_Response.I.responseString);
        Assert.DoesNotContain("banner shown", Log);
        // Clearing RemoteDataFile makes GetRemoteData fall back to the built-in JSON, which
        // carries other variables, three games and six products.
        HeyzapAds.RemoteDataFile = null;
        M_Variables.SynchronizeVariables(M_Heyzap.I.GetRemoteData());
        Assert.Equal(new[] { 1f, 1, 2, 1, 10, 10, 1 }, Vars());
        Assert.Equal("Flexy |Twenty Percent |Grido", Names());
        Assert.StartsWith("IAP initialized: 6 products", M_Response.I.responseString);
    }

    [Fact]
    public void MoreGamesListsEveryGameAndOpensItsUrl()
    {
        // Game C's images fail, yet its row is still listed, with no sprite.
        Start(remote: Remote(9, 1, Game("A"), Game("B"), Game("C", false)));
        Run("wait 0.6", "M_MoreGames.OpenMoreGamesPopup");
        Assert.Equal("(1,8)", Stack);
        MoreGamesItem[] rows = Object.FindObjectsOfType<MoreGamesItem>();
        Assert.Equal("A B C", string.Join(" ", rows.Select(r => r.game_name.text)));
        Assert.Equal("B slogan|B cat|128", rows[1].slogan.text + "|" + rows[1].category.text + "|" + rows[1].image_128_128.sprite.texture.width);
        Assert.True(rows[2].image_128_128.sprite == null);
        // Cells are 1000x350, and the content height is 3 rows x 350 = 1050.
        Assert.Equal(new Vector2(1000, 350), Find("Scene08_MoreGamesContent").GetComponent<GridLayoutGroup>().cellSize);
        Assert.Equal(1050f, Rt("Scene08_MoreGamesContent").sizeDelta.y);
        // Row 1 is game B, so its download opens B's URL and logs a Firebase button event. Closing
        // the popup then destroys every row.
        Run("MoreGamesItem[1].MoreGameDownload", "M_MoreGames.CloseMoreGamesPopup");
        Assert.Equal("https://games.example/B", Application.OpenedURLs.Single());
        Assert.Contains("LogEvent button_clicked button_name=MoreGameDownload: https://games.example/B", FirebaseAnalytics.Sent);
        Assert.Equal("(1)", Stack);
        Assert.Empty(Object.FindObjectsOfType<MoreGamesItem>());
    }

    [Fact]
    public void OurInterstitialShowsFirstGameAndExitPanelTheNext()
    {
        // X is not an interstitial, so the exit panel's in-house ad starts at A. Each later
        // opening moves on to the next game, B.
        Start(remote: Remote(1, 1, Game("X", ad: false), Game("A"), Game("B"), Game("C")));
        Run("wait 0.6", "key Escape");
        Assert.Equal("(1,7)", Stack);
        Assert.True(Find("Scene_07_OurInterstitialAdsCont").activeSelf);
        Assert.Equal("A", Text(N07));
        Run("M_MoreGames.Scene_07_InterstitialDownloadClick", "M_Exit.CloseExitPopup", "wait 0.6", "key Escape");
        Assert.Equal("B", Text(N07));
        // Panel 16 starts again from A and shows its 1280-wide landscape image. Its download click
        // opens A's URL, the second such URL after the exit panel's click.
        Run("key Escape", "M_MoreGames.Scene_16_OpenOurInterstitialAdsPopup");
        Assert.Equal("(1,16)", Stack);
        Assert.Equal("A|A slogan|A cat", Text(N16) + "|" + Text("Scene_16_Interstitial_slogan") + "|" + Text("Scene_16_Interstitial_categoty"));
        Assert.Equal(1280, Find("Scene_16_Interstitial_image_intersititial").GetComponent<Image>().sprite.texture.width);
        Run("M_MoreGames.Scene_16_InterstitialDownloadClick", "key Escape");
        Assert.Equal("(1)", Stack);
        Assert.Equal(new[] { "https://games.example/A", "https://games.example/A" }, Application.OpenedURLs);
    }

    [Fact]
    public void StoreListsProductsAndUnpaidPurchaseGrantsNothing()
    {
        // The default start uses the six built-in products. Rows are 1000x350 cells, so the
        // content is 6 x 350 = 2100 tall.
        Start();
        Run("wait 0.6", "M_Store.OpenStorePopup");
        Assert.Equal("(1,6)", Stack);
        IAPItem[] rows = Object.FindObjectsOfType<IAPItem>();
        Assert.Equal(6, rows.Length);
        IAPItem r = rows[1];
        Assert.Equal("buycoin100|0.99|Consumable|USD|BuyCoinSprite", string.Join("|", r.LocalizedTitleText.text, r.LocalizedPriceStringText.text,
            r.LocalizedDescriptionText.text, r.IsoCurrencyCodeText.text, r.Image_128_128.sprite.name));
        Assert.Equal("RemoveAdsSprite", rows[0].Image_128_128.sprite.name);
        Assert.Equal(new Vector2(1000, 350), Find("Scene06_StoreContent").GetComponent<GridLayoutGroup>().cellSize);
        Assert.Equal(2100f, Rt("Scene06_StoreContent").sizeDelta.y);
        // Without PayForTest the purchase is declined and the balance stays 0. The buy button is
        // named from the product id, and that name is logged.
        Run("IAPItem[1].BuyItem", "wait 1.1");
        Assert.Equal("Button_Buy_buycoin100", r.ButtonIAPItemBuy.name);
        Assert.Contains("LogEvent button_clicked button_name=Button_Buy_buycoin100", FirebaseAnalytics.Sent);
        Assert.Contains("log: OnPurchaseFailed: buycoin100, PaymentDeclined", Log);
        Assert.Equal("0", Text("CoinText_Home"));
        Run("M_Store.CloseStorePopup");
        Assert.Equal("(1)", Stack);
        Assert.Empty(Object.FindObjectsOfType<IAPItem>());
        // RemoveAds reopens the store popup once the close has had 0.6 s.
        Run("wait 0.6", "M_Store.RemoveAds");
        Assert.Equal("(1,6)", Stack);
    }

    [Fact]
    public void OurInterstitialPagesBothWaysWrappingAndIgnoresTapsWhileMoving()
    {
        // Limit 0 and three games. The text switches about 0.3 s into a move, and taps during a
        // move are dropped. Two quick Previous taps move only once, wrapping from A to C. The Next
        // right after is dropped, so C stays. A later Next wraps C to A, and the last one shows B
        // after 0.3 s.
        Start(remote: Remote(0, 1, Game("A"), Game("B"), Game("C")));
        Run("wait 0.6", "M_MoreGames.Scene_16_OurInterstitialAdsPrevious", "M_MoreGames.Scene_16_OurInterstitialAdsPrevious");
        Assert.Equal("A", Text(N16));
        Run("wait 0.3");
        Assert.Equal("C", Text(N16));
        Run("M_MoreGames.Scene_16_OurInterstitialAdsNext", "wait 0.5");
        Assert.Equal("C", Text(N16));
        Run("M_MoreGames.Scene_16_OurInterstitialAdsNext", "wait 0.8");
        Assert.Equal("A", Text(N16));
        Run("M_MoreGames.Scene_16_OurInterstitialAdsNext");
        Assert.Equal("A", Text(N16));
        Run("wait 0.3");
        Assert.Equal("B", Text(N16));
    }

    [Fact]
    public void OurInterstitialOpensOnlyOncePersistedOpenCountReachesLimit()
    {
        // A stored open count of 1 against limit 3 blocks the first open. The call with 0.5 opens
        // panel 16 only after that delay, and the count is saved as 4.
        PlayerPrefs.SetInt("interstitial_open_count", 1);
        Start(remote: Remote(3, 1, Game("A")));
        Run("wait 0.6", "M_MoreGames.Scene_16_OpenOurInterstitialAdsPopup");
        Assert.Equal("(1)", Stack);
        Run("M_MoreGames.Scene_16_OpenOurInterstitialAdsPopup 0.5");
        Assert.Equal("(1)", Stack);
        Run("wait 0.5");
        Assert.Equal("(1,16)", Stack);
        Assert.Equal(4, PlayerPrefs.GetInt("interstitial_open_count"));
    }

    [Fact]
    public void PaidPurchasesGrantCoinsAndRemoveAdsOnlyOnce()
    {
        Start();
        // PayForTest lets purchases succeed. buycoin100 adds 100 coins, and removeads stores its
        // key and destroys the banner, which lowers both panels.
        UnityPurchasing.PayForTest = true;
        Run("wait 1", "M_Store.OpenStorePopup", "IAPItem[1].BuyItem", "IAPItem[0].BuyItem", "wait 1.1");
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoin"));
        Assert.True(PlayerPrefs.HasKey("RemoveAdsPurchased"));
        Assert.Contains("banner destroyed", Log);
        Assert.Equal(Down, Offsets());
        // On reopening, the removeads button is disabled and buycoin100's is not. Tapping the
        // disabled button logs a refusal, and a direct BuyProductID is rejected as a duplicate, so
        // ProcessPurchase ran for removeads only once.
        Run("M_Store.CloseStorePopup", "wait 0.6", "M_Store.OpenStorePopup", "IAPItem[0].BuyItem");
        Assert.Equal(new[] { false, true }, Object.FindObjectsOfType<IAPItem>().Take(2).Select(i => i.ButtonIAPItemBuy.interactable));
        Assert.Contains("ButtonIAPItemBuy is not interactable", Log);
        M_IAP.I.BuyProductID("removeads");
        Assert.Contains("removeads failed, DuplicateTransaction", Log);
        Assert.Equal(1, Count("ProcessPurchase: removeads"));
    }

    [Fact]
    public void RemoveAdsKeepsEveryAdAway()
    {
        // With RemoveAdsPurchased set before start, no banner, video or in-house interstitial
        // appears. Only the exit panel opens, with its in-house ad container hidden.
        PlayerPrefs.SetInt("RemoveAdsPurchased", 1);
        Start(remote: Remote(0, 1, Game("A")));
        Run("wait 0.6", "M_Heyzap.ShowBanner", "M_Heyzap.LoadInterstitial", "M_Heyzap.ShowInterstitialGameOver", "M_Heyzap.LoadIncentivized",
            "M_Heyzap.IsAvailableIncentivized", "M_Heyzap.ShowIncentivized AdWatchedToContinue", "M_MoreGames.Scene_16_OpenOurInterstitialAdsPopup", "key Escape");
        Assert.Equal("(1,7)", Stack);
        Assert.False(Find("Scene_07_OurInterstitialAdsCont").activeSelf);
        Assert.DoesNotContain("banner shown", Log);
        Assert.DoesNotContain("available:", Log);
    }

    [Fact]
    public void FailedImageIsBlankPlaceholderAndCachedImageLoadsFromPrefs()
    {
        Start();
        // The built-in third game's image fails and leaves a sprite that Unity's overloaded ==
        // calls null, though the reference itself is not null; the two asserts check both.
        Sprite blank = M_MoreGames.I.GamePropertiesList[2].sprite_128_128;
        Assert.True(blank == null);
        Assert.NotNull((object)blank);
        Assert.False(PlayerPrefs.HasKey("Image_EncodedText_https://images.example/grido/logo.png"));
        // While that image is missing, the more-games list and panel 16 both refuse to open.
        Run("wait 0.6", "M_MoreGames.OpenMoreGamesPopup", "M_MoreGames.Scene_16_OpenOurInterstitialAdsPopup");
        Assert.Equal("(1)", Stack);
        Assert.Contains("IsAvailableMoreGames : False", Log);
        // Seeding the cache key with a 64x32 image and re-syncing makes the item load its image
        // from PlayerPrefs instead.
        PlayerPrefs.SetString("Image_EncodedText_https://images.example/grido/logo.png", Convert.ToBase64String(PngBytes(64, 32)));
        M_Variables.SynchronizeVariables(M_Heyzap.I.GetRemoteData());
        Run("wait 0.1", "M_MoreGames.OpenMoreGamesPopup");
        Assert.Equal("(1,8)", Stack);
        Texture2D t = Object.FindObjectsOfType<MoreGamesItem>()[2].image_128_128.sprite.texture;
        Assert.Equal("64x32", t.width + "x" + t.height);
    }
}
