using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase.Analytics;
using UnityEngine.SocialPlatforms;

public class M_GPGS : MonoBehaviour
{
    #region Variable

    public Image[] SignInOutImages;//Image[0]:SignOut, Image[1]:SignIn
    public Sprite[] SignInOutSprites;//Sprite[0]:SignOut, Sprite[1]:SignIn

    public static M_GPGS I;

    #endregion Variable

    #region Event Function

    void Start()
    {
        // The configuration is registered before Activate, which makes Play Games the platform
        // behind the Social calls used below; DebugLogEnabled turns on the plugin's own logging.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        if (AutoInit)
        {
            StartCoroutine(AutoInitIE());
        }
    }
    #endregion Event Function

    IEnumerator AutoInitIE()
    {
        yield return new WaitForSeconds(AutoInitDelay);

        Login("Opening");
    }

    public bool AutoInit = true;
    public float AutoInitDelay = 1f;
    #region Member Function

    /// <summary>
    /// Does nothing when already signed in, so in that case neither the sprites are refreshed nor
    /// the Opening scene change happens. Where picks what follows the callback; an unknown tag only
    /// refreshes the sprites.
    /// </summary>
    public void Login(string Where = "Opening")
    {
        M_Response.I.Print("PlayGamesPlatform.Instance.localUser.authenticated : " + PlayGamesPlatform.Instance.localUser.authenticated);
        if (IsLogin() == false)
        {
            // The callback runs when the sign-in attempt finishes, so every later step happens
            // there and not when Login returns.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    M_Response.I.Print("userName : " + PlayGamesPlatform.Instance.localUser.userName);
                    M_Response.I.Print("userID : " + PlayGamesPlatform.Instance.localUser.id);
                    // These casts hold because Activate made PlayGamesLocalUser the type behind
                    // Social.localUser.
                    M_Response.I.Print("userEmail : " + ((PlayGamesLocalUser)Social.localUser).Email);
                    M_Response.I.Print("userGetIdToken : " + ((PlayGamesLocalUser)Social.localUser).GetIdToken());
                    M_Response.I.Print("userGetId: " + Social.localUser.id);

                    M_Firebase.I.SetUserProperty("GooglePlayGameServices");
                    M_Firebase.I.SetUserId(PlayGamesPlatform.Instance.localUser.id);
                    M_Firebase.I.Login();
                }
                else
                {
                    M_Response.I.Print("Login : success : " + IsLogin());
                    // On failure Firebase gets the literal string null as both the user property
                    // and the user id.
                    M_Firebase.I.SetUserProperty("null");
                    M_Firebase.I.SetUserId("null");
                }
                SignInOutCallback();

                switch (Where)
                {
                    // Opening moves on to menu scene 1 and opens the in-house popup after 0.6
                    // seconds whether or not sign-in worked.
                    case "Opening":
                        M_Menu.I.ChooseScene(1);
                        M_MoreGames.I.Scene_16_OpenOurInterstitialAdsPopup(0.6f);
                        break;
                    case "ShowAchievementsUI":
                        // Reopening only on success keeps a failed sign-in from calling Login
                        // again through ShowAchievementsUI.
                        if (success)
                        {
                            ShowAchievementsUI();
                        }
                        break;
                    case "ShowLeaderboardUI":
                        if (success)
                        {
                            ShowLeaderboardUI();
                        }
                        break;
                    case "SignInOut":
                        break;
                }
            });
        }
    }

    /// <summary>
    /// Refreshes the sprites even when nobody was signed in, so the button matches the state either
    /// way.
    /// </summary>
    public void SignOut()
    {
        if (IsLogin())
            PlayGamesPlatform.Instance.SignOut();
        SignInOutCallback();
        M_Response.I.Print("PlayGamesPlatform.Instance.localUser.authenticated : " + PlayGamesPlatform.Instance.localUser.authenticated);
    }

    /// <summary>
    /// Logs on every call, and most methods here call it.
    /// </summary>
    public bool IsLogin()
    {
        M_Response.I.Print("IsLogin : " + PlayGamesPlatform.Instance.localUser.authenticated);
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }

    public void IsLoginTest()
    {
        M_Response.I.Print("IsLogin : " + PlayGamesPlatform.Instance.localUser.authenticated);
    }

    public void IncrementAchievement(string AchievementID)
    {
        // Asks for 100 steps on each call.
        PlayGamesPlatform.Instance.IncrementAchievement(AchievementID, 100, (bool success) =>
        {
            if (success)
            {

            }
            else
            {

            }
        });
    }

    public void UnlockAchievement(string AchievementID)
    {
        PlayGamesPlatform.Instance.UnlockAchievement(AchievementID, (bool success) =>
        {
            if (success)
            {

            }
            else
            {

            }
        });
    }

    public void ReportScore(int Score)
    {
        Social.ReportScore(Score, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
            if (success)
            {

            }
            else
            {

            }
        });
    }

    public void ShowAchievementsUI()
    {
        if (IsLogin())
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Login("ShowAchievementsUI");
        }
    }

    public void ShowLeaderboardUI()
    {
        if (IsLogin())
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Login("ShowLeaderboardUI");
        }
    }

    public void SignInOut()
    {
        if (IsLogin())
        {
            SignOut();
        }
        else
        {
            Login("SignInOut");
        }
    }

    /// <summary>
    /// Sets every image to sprite 1 when signed in and sprite 0 otherwise, so SignInOutSprites
    /// needs both entries.
    /// </summary>
    public void SignInOutCallback()
    {
        if (IsLogin())
        {
            foreach (Image t in SignInOutImages)
            {
                t.sprite = SignInOutSprites[1];
            }
        }
        else
        {
            foreach (Image t in SignInOutImages)
            {
                t.sprite = SignInOutSprites[0];
            }
        }
    }
    #endregion Member Function

    #region Awake Function

    private void Awake()
    {
        // Other classes reach this component through I, so they must not use it before this Awake
        // runs.
        I = this;
    }

    #endregion Awake Function
}
