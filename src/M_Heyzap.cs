/*
 * Runs the Heyzap ads for the game: a bottom banner, interstitials and rewarded videos, plus the
 * Remove Ads purchase flag. Start registers display listeners and starts the SDK; once the network
 * reports initialized, remote settings go to M_Variables and the banner is scheduled from them.
 * Banner load, error, show, hide and destroy keep isBannerLoaded and isBannerShow in step and call
 * CanvasSizeChange, which lifts the bottom edge of listed UI panels by the banner height so
 * content stays above it. Rewarded results are routed by the tag given to ShowIncentivized. Show
 * and fetch calls stop early once Remove Ads is stored.
 */
using UnityEngine;
using System.Collections;
using Heyzap;
using System;
using UnityEngine.UI;

public class M_Heyzap : MonoBehaviour
{
    /// <summary>
    /// Moved to the banner height as the banner shows and hides, in step with the panels.
    /// </summary>
    public RectTransform bannerTestImage;
    /// <summary>
    /// Panels whose bottom offset SetSize raises above the banner.
    /// </summary>
    public RectTransform[] bannerBottomChangeArray;

    /// <summary>
    /// When set, height changes are tweened over half a second instead of applied at once.
    /// </summary>
    public bool isBannerAnimated = false;

    public static M_Heyzap I;

    /// <summary>
    /// Reference width that banner heights are scaled to.
    /// </summary>
    float resolutionWidth = 1080;

    bool isBannerLoaded = false;
    bool isBannerShow = false;

    /// <summary>
    /// Offset currently applied to the panels, kept so a new tween starts where the last one
    /// stopped.
    /// </summary>
    float bannerHeightReplacement = 0;
    float bannerHeight;

    /// <summary>
    /// Fallback settings in the same JSON shape as the remote data, with MoreGames, AdVariables and
    /// InAppList sections; GetRemoteData returns it when the SDK gives an empty object.
    /// </summary>
    string LocalGetRemoteData = "{\"MoreGames\":" +
                                    "[{" +
                                        "\"game_name\":\"Flexy \"," +
                                        "\"game_url\":\"https://games.example/flexy\"," +
                                        "\"image_url_128_128\":\"https://images.example/flexy/logo.png\"," +
                                        "\"image_url_720_1280\":\"https://images.example/flexy/ads_720_1280.png\"," +
                                        "\"image_url_1280_720\":\"https://images.example/flexy/ads_1280_720.png\"," +
                                        "\"slogan\":\"Addictive puzzle game!\"," +
                                        "\"category\":\"Puzzle\"," +
                                        "\"isInterstitial\":true" +
                                    "}," +
                                    "{" +
                                        "\"game_name\":\"Twenty Percent \"," +
                                        "\"game_url\":\"https://games.example/twentypercent\"," +
                                        "\"image_url_128_128\":\"https://images.example/twentypercent/logo.png\"," +
                                        "\"image_url_720_1280\":\"https://images.example/twentypercent/ads_720_1280.png\"," +
                                        "\"image_url_1280_720\":\"https://images.example/twentypercent/ads_1280_720.png\"," +
                                        "\"slogan\":\"Addictive puzzle game!\"," +
                                        "\"category\":\"Arcade\"," +
                                        "\"isInterstitial\":true" +
                                    "}," +
                                    "{" +
                                        "\"game_name\":\"Grido\"," +
                                        "\"game_url\":\"https://games.example/grido\"," +
                                        "\"image_url_128_128\":\"https://images.example/grido/logo.png\"," +
                                        "\"image_url_720_1280\":\"https://images.example/grido/ads_720_1280.png\"," +
                                        "\"image_url_1280_720\":\"https://images.example/grido/ads_1280_720.png\"," +
                                        "\"slogan\":\"Free Block Puzzle\"," +
                                        "\"category\":\"Puzzle\"," +
                                        "\"isInterstitial\":true" +
                                    "}" +
                                "]," +
                                "\"AdVariables\":" +
                                    "{" +
                                        "\"ourInterstitiallimit\":1," +
                                        "\"showInterstitialGameOverMod\":1," +
                                        "\"bannerAutoShow\":1," +
                                        "\"bannerDelay\":2," +
                                        "\"gameoverRewardedAdsLimit\":1," +
                                        "\"gameoverScorePercentageCoin\":10," +
                                        "\"gameoverNewBestScoreReward\":10" +
                                    "}," +
                                "\"InAppList\":" +
                                    "[{" +
                                        "\"product_id\":\"removeads\"," +
                                        "\"product_type\":\"non_consumable\"" +
                                    "}," +
                                    "{" +
                                        "\"product_id\":\"buycoin100\"," +
                                        "\"product_type\":\"consumable\"" +
                                    "}," +
                                    "{" +
                                        "\"product_id\":\"buycoin500\"," +
                                        "\"product_type\":\"consumable\"" +
                                    "}," +
                                    "{" +
                                        "\"product_id\":\"buycoin1000\"," +
                                        "\"product_type\":\"consumable\"" +
                                    "}," +
                                    "{" +
                                        "\"product_id\":\"buycoin2000\"," +
                                        "\"product_type\":\"consumable\"" +
                                    "}," +
                                    "{" +
                                        "\"product_id\":\"buycoin5000\"," +
                                        "\"product_type\":\"consumable\"" +
                                    "}]" +
                                "}";

    #region Event Function

    private void Start()
    {
        // All listeners are in place before Init calls HeyzapAds.Start.
        HeyzapAds.SetNetworkCallbackListener(OnNetworkCallback);

        HZBannerAd.SetDisplayListener(OnBannerCallback);

        HZInterstitialAd.SetDisplayListener(OnInterstitialCallback);
        HZIncentivizedAd.SetDisplayListener(OnIncentivizedCallback);
        HZVideoAd.SetDisplayListener(OnVideoCallback);

        Init();
    }

    #endregion Event Function

    #region Event Handler

    void OnNetworkCallback(string network, string callback)
    {
        // Variables are synchronized before BannerStartIE starts, because after its wait it reads
        // bannerDelay and bannerAutoShow from M_Variables.
        if (network == "heyzap" && callback == "initialized")
        {
            M_Variables.SynchronizeVariables(GetRemoteData());
            StartCoroutine(BannerStartIE());
        }
    }

    void OnBannerCallback(string adState, string adTag)
    {
        if (adState == "loaded")
        {
            Rect bannerDimensions = new Rect();
            HZBannerAd.GetCurrentBannerDimensions(out bannerDimensions);

            // Scales the banner's height to the 1080-wide reference by multiplying by 1080 over
            // its width; a 320 by 50 banner gives 50 * 1080 / 320 = 168.75.
            bannerHeight = bannerDimensions.height * resolutionWidth / bannerDimensions.width;

            // A load marks the banner both loaded and shown and lifts the panels.
            isBannerLoaded = true;
            isBannerShow = true;
            CanvasSizeChange(true);
        }
        else if (adState == "error")
        {
            // On error the banner is dropped and the panels lowered, then ShowBanner runs again
            // after one second; each further error repeats this cycle.
            isBannerShow = false;
            isBannerLoaded = false;

            CanvasSizeChange(false);
            DestroyBanner();
            ShowBanner(1);
        }
    }

    static void OnInterstitialCallback(string adState, string adTag)
    {
    }

    static void OnVideoCallback(string adState, string adTag)
    {
    }

    /// <summary>
    /// Routes the result by the tag saved in ShowIncentivized; only AdWatchedToContinue has
    /// handlers, and the tag keeps its value until the next ShowIncentivized call.
    /// </summary>
    void OnIncentivizedCallback(string adState, string adTag)
    {
        if (adState.Equals("incentivized_result_complete"))
        {
            if (incentivizedCallbackMethodName == "AdWatchedToContinue")
            {
                M_Game.I.AdWatchedToContinueComplated();
            }
            //Grant reward (incentivized_result_complete)
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            if (incentivizedCallbackMethodName == "AdWatchedToContinue")
            {
                M_Game.I.AdWatchedToContinueCanceled();
            }
            //NO reward (incentivized_result_incomplete)
        }
    }

    #endregion Event Handler

    #region Member Function

    public void Init()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
    }

    #region BannerFunction

    IEnumerator BannerStartIE()
    {
        yield return new WaitForSeconds(M_Variables.bannerDelay);
        if (M_Variables.bannerAutoShow == 1)
        {
            ShowBanner();
        }
    }

    /// <summary>
    /// If a banner is loaded but marked hidden, the panels are lifted before the SDK call;
    /// ShowWithOptions runs whenever ads are not removed, even if a banner is already shown.
    /// </summary>
    public void ShowBanner()
    {
        if (IsRemoveAds())
            return;

        if (IsBannerShow() == false && IsBannerLoaded())
        {
            isBannerShow = true;
            CanvasSizeChange(true);
        }

        HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = HZBannerShowOptions.POSITION_BOTTOM });//bottom
    }

    /// <summary>
    /// Delays ShowBanner by t seconds through a coroutine.
    /// </summary>
    public void ShowBanner(float t)
    {
        StartCoroutine(ShowBannerIE(t));
    }

    IEnumerator ShowBannerIE(float t)
    {
        yield return new WaitForSeconds(t);
        ShowBanner();
    }

    /// <summary>
    /// Hiding keeps isBannerLoaded, so a later ShowBanner lifts the panels again at once.
    /// </summary>
    public void HideBanner()
    {
        HZBannerAd.Hide();

        isBannerShow = false;
        CanvasSizeChange(false);
    }

    /// <summary>
    /// Destroying also clears isBannerLoaded, so the panels stay down until the next loaded
    /// callback.
    /// </summary>
    public void DestroyBanner()
    {
        HZBannerAd.Destroy();

        isBannerLoaded = false;
        isBannerShow = false;
        CanvasSizeChange(false);
    }

    public bool IsBannerShow()
    {
        return isBannerShow;
    }

    public bool IsBannerLoaded()
    {
        return isBannerLoaded;
    }
    #endregion BannerFunction

    #region InterstitialFunction

    /// <summary>
    /// Fetches only when no interstitial is ready, so repeated calls don't request again.
    /// </summary>
    public void LoadInterstitial()
    {
        if (IsRemoveAds())
            return;

        if (HZInterstitialAd.IsAvailable() == false)
        {
            HZInterstitialAd.Fetch();
        }
    }

    public void ShowInterstitial()
    {
        if (IsRemoveAds())
            return;

        // Shows nothing when no interstitial is ready.
        if (HZInterstitialAd.IsAvailable())
        {
            HZInterstitialAd.Show();
        }
    }

    int showInterstitialGameOverCounter = 0;

    public void ShowInterstitialGameOver(float t = 0)
    {
        if (IsRemoveAds() || M_Variables.showInterstitialGameOverMod == 0)
            return;

        // The counter counts every game over, even one with no ad shown, so the modulo spaces ads
        // by games played. A mod of 0 shows none.
        showInterstitialGameOverCounter++;
        StartCoroutine(ShowInterstitialGameOverIE(t));
    }

    public IEnumerator ShowInterstitialGameOverIE(float t = 0)
    {
        yield return new WaitForSeconds(t);

        // The modulo is checked after the wait, against the counter as it then stands. With a mod
        // of 3, counts 1 and 2 show nothing and count 3 shows the Heyzap interstitial, or the
        // in-house popup when none is ready.
        if (HZInterstitialAd.IsAvailable() && (showInterstitialGameOverCounter % M_Variables.showInterstitialGameOverMod) == 0)
        {
            HZInterstitialAd.Show();
        }
        else if (HZInterstitialAd.IsAvailable() == false && (showInterstitialGameOverCounter % M_Variables.showInterstitialGameOverMod) == 0)
        {
            M_MoreGames.I.Scene_16_OpenOurInterstitialAdsPopup();
        }
    }
    #endregion InterstitialFunction

    #region VideoAndRewardedAdsFunction

    /// <summary>
    /// Reports false once Remove Ads is stored, so callers treat rewarded ads as unavailable.
    /// </summary>
    public bool IsAvailableIncentivized()
    {
        if (IsRemoveAds())
            return false;

        return HZIncentivizedAd.IsAvailable();
    }

    public void LoadIncentivized()
    {
        if (IsRemoveAds())
            return;

        if (HZIncentivizedAd.IsAvailable() == false)
        {
            HZIncentivizedAd.Fetch();
        }
    }

    string incentivizedCallbackMethodName = "default";
    public void ShowIncentivized(string callbackMethodName = "default")
    {
        if (IsRemoveAds())
            return;

        // The tag is stored before availability is checked, so it is replaced even when no ad
        // shows and no result callback follows.
        incentivizedCallbackMethodName = callbackMethodName;
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }

    #endregion VideoAndRewardedAdsFunction

    #region StatementFunction

    /// <summary>
    /// Passing false deletes the key and shows the banner again.
    /// </summary>
    public void RemoveAdsPurchased(bool purchased = true)
    {
        if (purchased)
        {
            PlayerPrefs.SetInt("RemoveAdsPurchased", 1);
            DestroyBanner();
        }
        else
        {
            PlayerPrefs.DeleteKey("RemoveAdsPurchased");
            ShowBanner();
        }
    }

    public bool IsRemoveAds()
    {
        // Only the key's presence counts; its stored value is never read.
        if (PlayerPrefs.HasKey("RemoveAdsPurchased"))
        {
            return true;
        }
        return false;
    }

    public string GetRemoteData()
    {
        // An empty object from the SDK means no remote data, so the local JSON is used instead.
        if (HeyzapAds.GetRemoteData() == "{}")
        {
            return LocalGetRemoteData;
        }
        return HeyzapAds.GetRemoteData();
    }
    #endregion StatementFunction

    #region OtherFunction

    public void ShowMediationTest()
    {
        HeyzapAds.ShowMediationTestSuite();
    }


    public void IsIncentivizedStateLog()
    {
    }
    public void IsBannerStateLog()
    {
    }
    public void IsInterstitialStateLog()
    {
    }
    #endregion OtherFunction

    #region BannerCanvasSizeChange

    /// <summary>
    /// Every branch moves bannerTestImage and the panels together and leaves
    /// bannerHeightReplacement at the applied offset.
    /// </summary>
    void CanvasSizeChange(bool isShow)
    {
        if (isBannerAnimated)
        {
            if (isShow)
            {
                // Tweens start from bannerHeightReplacement, the offset last applied, so a hide
                // during a show animation reverses from the current position.
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", bannerHeightReplacement,
                    "to", bannerHeight,
                    "time", .5f,
                    "easetype", iTween.EaseType.easeOutSine,
                    "onupdate", (Action<float>)((float newVal) =>
                    {
                        bannerHeightReplacement = newVal;
                        bannerTestImage.anchoredPosition = new Vector2(0, newVal);
                        SetSize(newVal);
                    })));
            }
            else
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", bannerHeightReplacement,
                    "to", 0f,
                    "time", .5f,
                    "easetype", iTween.EaseType.easeOutSine,
                    "onupdate", (Action<float>)((float newVal) =>
                    {
                        bannerHeightReplacement = newVal;
                        bannerTestImage.anchoredPosition = new Vector2(0, newVal);
                        SetSize(newVal);
                    })));
            }
        }
        else
        {
            if (isShow)
            {
                bannerTestImage.anchoredPosition = new Vector2(0, bannerHeight);
                bannerHeightReplacement = bannerHeight;
                SetSize(bannerHeight);
            }
            else
            {
                bannerTestImage.anchoredPosition = new Vector2(0, 0);
                bannerHeightReplacement = 0;
                SetSize(0);
            }
        }
    }

    /// <summary>
    /// Only the bottom offset changes and offsetMin.x is kept, so each panel's bottom edge sits y
    /// units above its anchor.
    /// </summary>
    void SetSize(float y)
    {
        foreach (RectTransform t in bannerBottomChangeArray)
        {
            t.offsetMin = new Vector2(t.offsetMin.x, y);
        }
    }
    #endregion BannerCanvasSizeChange

    #endregion Member Function

    #region SetSizeToogleTest

    /// <summary>
    /// Toggles the panels between offsets 0 and 100 without touching the banner; testSize starts at
    /// 0, so the first call raises them.
    /// </summary>
    public void SetSizeToogleTest()
    {
        if (testSize == 0)
        {
            testSize = 100;
            SetSize(100);
        }
        else
        {
            testSize = 0;
            SetSize(0);
        }
    }

    float testSize;
    #endregion SetSizeToogleTest
    #region Awake Function

    private void Awake()
    {
        I = this;
    }

    #endregion Awake Function
}
