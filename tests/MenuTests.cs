/*
 * Drives the menu through scripted Run steps (waits, named method calls, key presses, notification
 * events) and checks the scene stack, which screens are active, and the side effects recorded in
 * FirebaseAnalytics.Sent, Log and the response text. Every test calls Start first. Most tests wait
 * 0.6 s before issuing a command, so the previous transition has settled. Stack renders the scene
 * stack as a bracketed, comma-separated list of scene numbers, bottom first.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Firebase.Analytics;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Sprite name on the sign-in button: the tests expect SignIn while logged in and SignOut
    /// otherwise.
    /// </summary>
    static string Icon => Find("SignInOutImage").GetComponent<Image>().sprite.name;

    [Fact]
    public void ButtonsOpenAndCloseScreensAndLogTheScreenLeft()
    {
        Start();
        Run("wait 0.6", "M_Menu.ButtonClick ButtonGoToTestScene", "wait 1");
        Assert.Equal("(1,10)", Stack);
        Assert.True(Find("Scene_10_Test").activeSelf);
        Run("M_Menu.ButtonClick ButtonCloseTestScene");
        Assert.Equal("(1)", Stack);
        // Closing a screen logs a screen_view for the screen being left, so the newest sent event
        // is the one to inspect.
        string left = FirebaseAnalytics.Sent.Last();
        Assert.StartsWith("LogEvent screen_view screen_name=s0_1_s0_1_s1_10 screen_duration=", left);
        // 1 s waited plus the frame of the tap that opened it
        Assert.InRange(float.Parse(left.Split('=').Last(), CultureInfo.InvariantCulture), 1.01f, 1.03f);
        // Opening info from settings stacks 14 above 5; closing it must pop only 14, leaving
        // settings shown and the earlier test scene hidden.
        Run("wait 0.6", "M_Settings.OpenSettingsPopup", "M_Menu.ButtonClick Button_05_Info");
        Assert.Equal("(1,5,14)", Stack);
        Run("wait 0.6", "M_Menu.ButtonClick Button_14_CloseInfoPopup", "wait 0.6");
        Assert.Equal("(1,5)", Stack);
        Assert.False(Find("Scene_14_Info").activeSelf);
        Assert.True(Find("Scene_05_Settings").activeSelf);
        Assert.False(Find("Scene_10_Test").activeSelf);
    }

    [Fact]
    public void AScreenOpenedOneFrameAfterAChangeStaysShown()
    {
        Start();
        // Scene 2 is chosen right after scene 5, with no wait in between; only scene 2 must end up
        // on the stack and visible.
        Run("wait 0.6", "M_Menu.ChooseScene 5", "M_Menu.ChooseScene 2", "wait 0.6");
        Assert.Equal("(2)", Stack);
        Assert.True(Find("Scene_02_Game").activeSelf);
        Assert.False(Find("Scene_05_Settings").activeSelf);
        // Reopening 5 right after going back must leave settings visible at the local origin, so
        // the back step cannot hide or displace it after the reopen.
        Run("M_Menu.ChooseScene 2 5", "wait 0.6", "M_Menu.GoToBackScene", "M_Menu.ChooseScene 2 5", "wait 1.1");
        Assert.Equal("(2,5)", Stack);
        Assert.True(Find("Scene_05_Settings").activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 0f), Find("Scene_05_Settings").transform.localPosition);
    }

    [Fact]
    public void SignInAchievementsAndLeaderboard()
    {
        Start();
        Run("M_GPGS.ShowLeaderboardUI", "M_GPGS.ShowAchievementsUI");
        Assert.DoesNotMatch("(achievement|leaderboard)s of", Log);
        // Start-up has already sent SetUserId null three times while no account is signed in.
        Assert.Equal(3, FirebaseAnalytics.Sent.Count(s => s == "SetUserId null"));
        // Setting a device account lets SignInOut succeed. It toggles, so this first call signs in
        // and sends the sign-up method, user id and login events.
        PlayGamesPlatform.DeviceAccount = "alice";
        Run("M_GPGS.SignInOut");
        Assert.True(M_GPGS.I.IsLogin());
        Assert.Equal("SignIn", Icon);
        Assert.Contains("SetUserProperty sign_up_method=GooglePlayGameServices", FirebaseAnalytics.Sent);
        Assert.Contains("SetUserId " + PlayGamesPlatform.Instance.localUser.id, FirebaseAnalytics.Sent);
        Assert.Contains("LogEvent login", FirebaseAnalytics.Sent);
        // Progress is kept per account after sign-out: the a1 increment shows as 100 steps, and of
        // the scores 40 and 25 only the higher, 40, is the best.
        Run("M_GPGS.IncrementAchievement a1", "M_GPGS.UnlockAchievement a2", "M_GPGS.ReportScore 40", "M_GPGS.ReportScore 25",
            "M_GPGS.SignInOut");
        Assert.False(M_GPGS.I.IsLogin());
        Assert.Equal("SignOut", Icon);
        Run("M_GPGS.ShowAchievementsUI");
        Assert.Contains("achievements of alice: achievement a1 steps=100, achievement a2 unlocked=1", Log);
        // The third SignInOut signs back in, which restores the SignIn icon.
        Run("M_GPGS.SignInOut", "M_GPGS.ShowLeaderboardUI");
        Assert.Contains("leaderboards of alice: leaderboard YOUR_LEADERBOARD_ID best=40", Log);
        Assert.Equal("SignIn", Icon);
    }

    [Fact]
    public void ExitPopupWithAndWithoutOurAdThenQuit()
    {
        // a 1x1 PNG header: Flexy's icon and card cached by an earlier run
        foreach (string size in new[] { "logo", "ads_1280_720" })
            PlayerPrefs.SetString("Image_EncodedText_https://images.example/flexy/" + size + ".png", "iVBORw0KGgoAAAANSUhEUgAAAAEAAAAB");
        // The cached images are stored before Start, so they already exist when the game starts.
        Start();
        // With the other game's ad available, exit popup 7 shows the ad container and game name,
        // including the trailing space, with the background at y 1200.
        Run("wait 0.6", "M_Exit.OpenExitPopup", "wait 1");
        Assert.Equal("(1,7)", Stack);
        Assert.True(Find("Scene_07_OurInterstitialAdsCont").activeInHierarchy);
        Assert.Equal("Flexy ", Text("Scene_07_Interstitial_game_name"));
        Assert.Equal(1200, Find("ExitBGImage").transform.localPosition.y);
        // After RemoveAdsPurchased, reopening hides the ad container and the background drops to y
        // 420.
        Run("M_Exit.CloseExitPopup", "wait 0.6", "M_Heyzap.RemoveAdsPurchased", "M_Exit.OpenExitPopup", "wait 1");
        Assert.Equal("(1,7)", Stack);
        Assert.False(Find("Scene_07_OurInterstitialAdsCont").activeSelf);
        Assert.Equal(420, Find("ExitBGImage").transform.localPosition.y);
        // Opening and closing the popup does not request a quit; only ExitGame does.
        Assert.False(Application.QuitRequested);
        Run("M_Exit.ExitGame");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void NotificationsAreLoggedAndTagsSent()
    {
        Start();
        // Only the push with a payload is logged as received. Opening a null notification logs the
        // serialized result with null additionalData.
        Run("push {\"level\":3}", "push null", "open null", "M_Onesignal.SendTag level 3");
        string log = M_Response.I.responseString;
        Assert.Contains("[HandleNotificationReceived] message , additionalData: {\"level\":3}", log);
        Assert.Single(Regex.Matches(log, "HandleNotificationReceived"));
        Assert.Contains("Json.Serialize(result) as string;{\"notification\":{\"payload\":{\"additionalData\":null}}}", log);
        Assert.Equal("3", OneSignal.Tags["level"]);
    }

    [Fact]
    public void LogPanelShowsTheNewestLineOnTop()
    {
        Start();
        // Each Print prepends its line and a newline, so the newest line is first.
        Run("M_Response.Print first line", "M_Response.Print second");
        Assert.StartsWith("second\nfirst line\n", Find("ResponseInputField").GetComponent<InputField>().text);
    }

    [Fact]
    public void BackKeyClosesThePhotoSharePopup()
    {
        Start();
        Run("wait 0.6");
        M_Menu.I.ChooseScene(2, 4, 13, 15);
        Run("wait 0.6");
        Assert.True(Find("Scene_15_PhotoShare").activeSelf);
        // Escape pops only the topmost popup, which uncovers game over (13).
        Run("key Escape", "wait 0.6");
        Assert.Equal("(2,4,13)", Stack);
        Assert.False(Find("Scene_15_PhotoShare").activeSelf);
        Assert.True(Find("Scene_13_GameOver").activeSelf);
    }

    [Fact]
    public void PushPopAndBackKeyAtEachDepth()
    {
        Start();
        // Each row builds stack from, runs one command and expects stack to. Examples: 9 on top of
        // 2,4,13,5,14 changes nothing; Escape on 1 pushes exit popup 7; Escape on 2 pushes 3;
        // Escape on 1,10 changes nothing.
        foreach (var (from, line, to) in new[]
        {
            ("1", "M_Menu.ChooseSceneMultiple 5", "1,5"),
            ("1,5", "M_Menu.ChooseSceneMultiple 14", "1,5,14"),
            ("2,4,13", "M_Menu.ChooseSceneMultiple 6", "2,4,13,6"),
            ("2,4,13,5", "M_Menu.ChooseSceneMultiple 14", "2,4,13,5,14"),
            ("2,4,13,5,14", "M_Menu.ChooseSceneMultiple 9", "2,4,13,5,14"),
            ("1", "M_Menu.GoToBackScene", "1"),
            ("1,8", "M_Menu.GoToBackScene", "1"),
            ("2,3,11", "M_Menu.GoToBackScene", "2,3"),
            ("4,13,5,14", "M_Menu.GoToBackScene", "4,13,5"),
            ("2,4,13,5,14", "M_Menu.GoToBackScene", "2,4,13,5"),
            ("1", "key Escape", "1,7"),
            ("1,7", "key Escape", "1"),
            ("2", "key Escape", "2,3"),
            ("1,5", "key Escape", "1"),
            ("2,3,5", "key Escape", "2,3"),
            ("2,4,13,9", "key Escape", "2,4,13"),
            ("2,4,13,5,14", "key Escape", "2,4,13,5"),
            ("1,10", "key Escape", "1,10"),
        })
        {
            Run("wait 0.6", "M_Menu.ChooseScene " + from.Replace(',', ' '), "wait 0.6", line, "wait 0.6");
            Assert.Equal("(" + to + ")", Stack);
            // The indexes of active SceneArray entries must equal the stack's scenes sorted, so no
            // screen outside the stack is shown and none on it is hidden.
            var shown = M_Menu.I.SceneArray.Select((g, i) => (g, i)).Where(s => s.g.activeSelf).Select(s => s.i);
            Assert.Equal(to.Split(',').Select(int.Parse).OrderBy(i => i), shown);
        }
    }
}
