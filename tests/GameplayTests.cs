/*
 * Drives gameplay screens through the player script. It covers coin and score counters, the
 * daily-reward calendar, the settings mixer, themes, rate-us, save games, box hits and colours,
 * pooled sounds and small view scripts. Helpers read components by object name, mixer volumes in
 * decibels and date keys in short-date form. Tests seed PlayerPrefs before Start where they need
 * prior state, then assert on texts, PlayerPrefs values and component fields after timed waits.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static RewardDayStatus;
using Object = UnityEngine.Object;

public class GameplayTests : GameTest
{
    /// <summary>
    /// Waits 0.5 s after the default start, then switches to game scene 2.
    /// </summary>
    void Game() => Run("wait 0.5", "M_Menu.ChooseScene 2");

    /// <summary>
    /// Keeps each AudioSource name minus its first 6 and last 7 characters, which leaves the event
    /// name, such as HitBox.
    /// </summary>
    static string Sounds() => string.Join(",", Object.FindObjectsOfType<AudioSource>().Select(a => a.name[6..^7]));

    static T C<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// Returns NaN when the mixer has no exposed parameter of that name.
    /// </summary>
    static float Db(string name) => M_Settings.I.audioMixer.GetFloat(name, out float v) ? v : float.NaN;

    /// <summary>
    /// Gives the short date of today plus n days in the current culture, used to build Date: keys.
    /// </summary>
    static string Day(int n) => DateTime.Now.AddDays(n).ToShortDateString();

    [Fact]
    public void CoinsCountUpThenSaveExactBalance()
    {
        PlayerPrefs.SetInt("TotalCoin", 100);
        Start();
        Assert.Equal("100", Text("CoinText_Home"));
        // Adding 250 over 1 s counts the label up from 100 (175 at 0.2 s). The saved balance stays
        // 100 until the count finishes at 350.
        Run("M_Coin.AddCoin 250 1", "wait 0.2");
        Assert.Equal("175", Text("CoinText_Home"));
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoin"));
        Run("wait 0.9");
        Assert.Equal("350", Text("CoinText_Game"));
        Assert.Equal(350, PlayerPrefs.GetInt("TotalCoin"));
        // AddCoinTest adds a random amount that is read back from the log, so the saved total is
        // 350 + 50 + that amount.
        Run("M_Coin.CoinPurchased 50", "M_Coin.AddCoinTest", "wait 0.6");
        int r = int.Parse(Regex.Match(Log, @"addCoin:(\d+)").Groups[1].Value);
        Assert.Equal(400 + r, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void ScoreCountsUpAndKeepsBest()
    {
        PlayerPrefs.SetInt("BestScore", 5);
        Start();
        // The score counts up over 1 s. Reaching 20 beats the stored best of 5, which sets the
        // flag and saves both best and last score.
        Run("M_Score.AddScore 20 1", "wait 0.2");
        Assert.Equal("6", Text("ScoreText"));
        Run("wait 0.9");
        Assert.Equal("20", Text("BestScoreText"));
        Assert.True(M_Score.I.isNewBestScore);
        Assert.Equal(20, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(20, PlayerPrefs.GetInt("LastScore"));
        Run("M_Score.ScoreReduce", "M_Score.ScoreIncrease", "wait 0.6");
        // ScoreReduce and ScoreIncrease log random deltas, first a negative one and then a
        // positive one. The final score is 20 plus their sum, and the best never drops below 20.
        int[] d = Regex.Matches(Log, @"addScore:(-?\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.True(d[0] < 0 && d[1] > 0);
        int score = 20 + d.Sum();
        Assert.Equal(score.ToString(), Text("ScoreText"));
        Assert.Equal(score, PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(Math.Max(20, score), PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void DailyRewardCollectedToday()
    {
        Start();
        // Start itself marks today as a session day.
        Assert.Equal(1, PlayerPrefs.GetInt("Date:" + Day(0)));
        Run("wait 0.5", "M_Date.OpenDateRewardsPopup");
        Assert.Equal("(1,17)", Stack);
        RewardDay[] days = Object.FindObjectsOfType<RewardDay>();
        // With no earlier start date, today is the first of the 28 days. Collecting there gives 10
        // coins and disables the button.
        Assert.Equal(28, days.Length);
        Assert.Equal(Today_RewardWasNotDelivered, days[0].status);
        Run("RewardDay.CollectPrizeCoins", "wait 1.1");
        Assert.Equal(10, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Date:isCoinCollected:" + Day(0)));
        Assert.Equal(Today_RewardWasDelivered, days[0].status);
        Assert.False(days[0].Button_CollectPrizeCoins.interactable);
        Run("M_Date.CloseDateRewardsPopup");
        Assert.Equal("(1)", Stack);
        Assert.Empty(Object.FindObjectsOfType<RewardDay>());
    }

    [Fact]
    public void CalendarStatusesStreakAndReward()
    {
        // The start date is 5 days back, with sessions on days -5, -4, -2 and -1, and day -4
        // already collected. Day -3 has no session, which breaks the streak.
        PlayerPrefs.SetString("FistDateTime", DateTime.Now.AddDays(-5).ToString());
        foreach (int n in new[] { -5, -4, -2, -1 }) PlayerPrefs.SetInt("Date:" + Day(n), 1);
        PlayerPrefs.SetInt("Date:isCoinCollected:" + Day(-4), 1);
        Start();
        Run("M_Date.OpenDateRewardsPopup");
        RewardDay[] days = Object.FindObjectsOfType<RewardDay>(), w = days[..7];
        Assert.Equal(new[] { Past_SessionTrue_RewardWasNotDelivered, Past_SessionTrue_RewardWasDelivered, Past_SessionFalse,
            Past_SessionTrue_RewardWasNotDelivered, Past_SessionTrue_RewardWasNotDelivered, Today_RewardWasNotDelivered, Future }, w.Select(x => x.status));
        Assert.Equal(new[] { true, false, false, true, true, true, false }, w.Select(x => x.Button_CollectPrizeCoins.interactable));
        // Rewards are 10 x streak squared. Day -5 (streak 1) gives 10, day -4 (streak 2) gives 40,
        // and the gap gives 0. Streaks 1, 2 and 3 then give 10, 40 and 90, and tomorrow's streak 4
        // gives 160.
        Assert.Equal(new[] { 10, 40, 0, 10, 40, 90, 160 }, w.Select(x => x.DayRewardCoin));
        // streak 25 on day 28: 10 * 25 * 25
        Assert.Equal("6250", days[27].DayRewardCoinText.text);
        // Collecting uncollected past day -2 pays 10 and marks it delivered.
        Run("RewardDay[3].CollectPrizeCoins", "wait 1.1");
        Assert.Equal(Past_SessionTrue_RewardWasDelivered, days[3].status);
        Assert.Equal(10, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void SettingsTogglesDriveMixerAndSlider()
    {
        Start();
        // Both toggles start on. One tap each mutes to -80 dB and moves the handle and fill
        // anchors to 0; a second tap restores 0 dB and anchors at 1.
        Run("M_Settings.OpenSettingsPopup", "toggle MusicToggle", "toggle SoundFXToggle");
        Assert.Equal("(1,5)", Stack);
        SliderToggle music = C<SliderToggle>("MusicToggle");
        Assert.Equal(-80f, Db("Music"));
        Assert.Equal(-80f, Db("SoundFX"));
        Assert.Equal(new Vector2(0, 0), music.Handle.anchorMin);
        Assert.Equal(new Vector2(0, 1), music.Fill.anchorMax);
        Run("toggle MusicToggle");
        Assert.Equal(0f, Db("Music"));
        Assert.Equal(new Vector2(1, 0), music.Handle.anchorMin);
        Assert.Equal(new Vector2(1, 1), music.Fill.anchorMax);
        Run("M_Settings.CloseSettingsPopup");
        Assert.Equal("(1)", Stack);
    }

    /// <summary>
    /// Checks the stored theme number, that every themed component took colour n of
    /// ThemeImageColor, and the sprite for that theme.
    /// </summary>
    static void AssertTheme(int n, string sprite)
    {
        Assert.Equal(n, PlayerPrefs.GetInt("ThemeNumber"));
        Color c = C<ThemeImageColor>("ThemeImage").Colors[n];
        Assert.All(new[] { C<Camera>("Main Camera").backgroundColor, C<Image>("ThemeImage").color,
            C<SpriteRenderer>("ThemeSpriteRenderer").color, C<Text>("ThemeText").color,
            C<TextMesh>("ThemeTextMesh").color, C<Shadow>("ThemeShadow").effectColor }, x => Assert.Equal(c, x));
        Assert.Equal(sprite, C<Image>("ThemeSprite").sprite.name);
    }

    [Fact]
    public void ThemeStepsAndRecolours()
    {
        PlayerPrefs.SetInt("ThemeNumber", 1);
        Start();
        AssertTheme(1, "Dark");
        // ChangeNextTheme steps from 1 to 2, then wraps from 2 to 0.
        Run("M_Theme.OpenThemePopup", "M_Theme.ChangeNextTheme");
        Assert.Equal("(1,11)", Stack);
        AssertTheme(2, "Blue");
        Run("M_Theme.ChangeNextTheme");
        AssertTheme(0, "Light");
        Run("M_Theme.CloseThemePopup");
        Assert.Equal("(1)", Stack);
    }

    /// <summary>
    /// Reads the x scale of each star's first child: 1 when filled, 0 when empty.
    /// </summary>
    static float[] Stars() => Enumerable.Range(1, 5).Select(i => Find("Star" + i).transform.GetChild(0).localScale.x).ToArray();

    [Fact]
    public void RateUsOpensStoreForFourOrFiveStars()
    {
        Start();
        Run("M_Stars.OpenStarPopup");
        Assert.Equal("(1,9)", Stack);
        Assert.Equal("Rate Us!", Text("Scene_09_Text"));
        // Three stars show thanks without opening a URL and close the popup between 1.9 and 2.1 s.
        // Four stars open the store page at once.
        Run("M_Stars.StarClick Star3");
        Assert.Equal(new[] { 1f, 1, 1, 0, 0 }, Stars());
        Assert.Equal("Thanks!", Text("Scene_09_Text"));
        Assert.Empty(Application.OpenedURLs);
        Run("wait 1.9");
        Assert.Equal("(1,9)", Stack);
        Run("wait 0.2");
        Assert.Equal("(1)", Stack);
        Run("wait 0.6", "M_Stars.OpenStarPopup", "M_Stars.StarClick Star4");
        Assert.Equal(new[] { 1f, 1, 1, 1, 0 }, Stars());
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.game", Assert.Single(Application.OpenedURLs));
    }

    [Fact]
    public void SaveLoadAndResetTheRun()
    {
        Start();
        Assert.Null(M_SaveGame.I.LoadGame());
        Game();
        // The test loses the ball, scores 7 and takes the continue reward before saving. The save
        // then holds level 1, one inactive ball, one rewarded ad, a new best and three boxes, with
        // a game time of about 1 s.
        Run("collide BottomCollider Ball", "M_Score.AddScore 7 0.1", "wait 1", "M_Game.AdWatchedToContinueComplated", "M_SaveGame.SaveGame");
        Assert.True(M_SaveGame.I.IsSaveGame());
        SaveGameClass s = M_SaveGame.I.LoadGame();
        Assert.Equal((7, 1, 1, 1, true, 3), (s.score, s.levelNumber, s.inactiveBallCount, s.gameoverRewardedAdsCounter, s.isNewBestScore, s.BoxNumbers.Count));
        Assert.InRange(s.gameTime, 1f, 1.2f);
        // SaveGameReset removes the save, so LoadGame returns null again.
        Run("M_SaveGame.SaveGameReset");
        Assert.False(M_SaveGame.I.IsSaveGame());
        Assert.Null(M_SaveGame.I.LoadGame());
    }

    [Fact]
    public void SavedJsonLists()
    {
        Start();
        Game();
        Run("collide Box2 Ball", "M_SaveGame.SaveGame");
        string json = PlayerPrefs.GetString("SaveGameJson");
        // Positions are stored as integers. The hit on Box2 drops its number from 50 to 49.
        Assert.Contains("\"BoxNumbers\":[50,49,50],\"BoxPosX\":[-16,-2,11],\"BoxPosY\":[32,22,12],\"ExtraBallPosX\":[-11],\"ExtraBallPosY\":[-10]", json);
        // x 0.2, 0.79999995, 0.5999999 and y -1.05 cut toward zero
        Assert.Contains("\"PowerUpRandomDirectionPosX\":[2],\"PowerUpRandomDirectionPosY\":[-10],\"PowerUpLineBreakerHorizontalPosX\":[7],"
            + "\"PowerUpLineBreakerHorizontalPosY\":[-10],\"PowerUpLineBreakerVerticalPosX\":[5],\"PowerUpLineBreakerVerticalPosY\":[-10]", json);
    }

    [Fact]
    public void PlayHitsBoxesAndBottomAndBackKey()
    {
        Start();
        Game();
        Box box = C<Box>("Box1");
        // A hit lowers the number by one, scales the animation to 3 in z and plays HitBox. After
        // 0.06 s the scale is back at 1 and the score is 1.
        Run("collide Box1 Ball");
        Assert.Equal("49", box.BoxNumberText.text);
        Assert.Equal(3f, box.AnimationCont.transform.localScale.z);
        Assert.Equal("HitBox", Sounds());
        Run("wait 0.06");
        Assert.Equal(1f, box.AnimationCont.transform.localScale.z);
        Assert.Equal("1", Text("ScoreText"));
        // Box-to-box and bottom-to-box contacts change nothing; only the ball touching the bottom
        // deactivates it.
        Run("collide Box2 Box3", "collide BottomCollider Box1", "collide BottomCollider Ball");
        Assert.Equal("50", C<Box>("Box2").BoxNumberText.text);
        Assert.True(Find("Box1").activeSelf);
        Assert.False(Find("Ball").activeSelf);
        Assert.Equal(1, M_Game.I.inactiveBallCount);
        // Escape during play opens (2,3), and a second Escape goes home and keeps a save.
        Run("key Escape");
        Assert.Equal("(2,3)", Stack);
        Run("key Escape");
        Assert.Equal("(1)", Stack);
        Assert.True(M_SaveGame.I.IsSaveGame());
        // Escape from the continue panel (4,13) goes home and clears the save, whether the panel
        // was reached from play or straight from home after saving.
        Run("wait 0.6", "M_Menu.ChooseScene 2 4 13", "key Escape");
        Assert.Equal("(1)", Stack);
        Assert.False(M_SaveGame.I.IsSaveGame());
        Run("M_SaveGame.SaveGame", "wait 0.6", "M_Menu.ChooseScene 4 13", "key Escape");
        Assert.Equal("(1)", Stack);
        Assert.False(M_SaveGame.I.IsSaveGame());
    }

    [Fact]
    public void BoxColourDepthAndRemovalAtZero()
    {
        Start();
        Game();
        Box box = C<Box>("Box1");
        Material[] m = box.CubeRenderer.materials;
        Color[] palette = M_Color.I.Colors;
        // 50 is past the 10 colours: the last one, depth 0.1 + 0.4 * 9 / 10
        Assert.Equal(palette[9], m[0].color);
        Assert.Equal(0.46f, box.CubeRenderer.transform.localScale.z, 4);
        // After 45 hits the number is 5. That gives colour 5, the second material's green divided
        // by 1.5, and depth 0.1 + 0.4 * 5 / 10 = 0.3.
        for (int i = 0; i < 45; i++) Run("collide Box1 Ball");
        Assert.Equal("5", box.BoxNumberText.text);
        Assert.Equal(palette[5], m[0].color);
        Assert.Equal(palette[5].g / 1.5f, m[1].color.g, 4);
        Assert.Equal(0.3f, box.CubeRenderer.transform.localScale.z, 4);
        // At 0 the box takes colour 0, hides its text and is destroyed, which Unity's bool
        // conversion reports as false.
        for (int i = 0; i < 5; i++) Run("collide Box1 Ball");
        Assert.Equal(palette[0], m[0].color);
        Assert.False(box.BoxNumberText.gameObject.activeSelf);
        Assert.False(box);
    }

    [Fact]
    public void SoundsPlayAndRemoveThemselves()
    {
        Start();
        // Each play adds its own AudioSource. The three HitBox pitches differ, each within 0.9 to
        // 1.1, and every source is gone after 1.1 s.
        Run("M_Audio.Play HitBox", "M_Audio.Play HitBox", "M_Audio.Play HitBox", "M_Audio.ButtonClick");
        Assert.Equal("HitBox,HitBox,HitBox,ButtonClick", Sounds());
        var pitch = Object.FindObjectsOfType<AudioSource>().Select(a => a.pitch).Take(3);
        Assert.True(pitch.Distinct().Count() > 1 && pitch.All(p => p >= 0.9f && p <= 1.1f));
        Run("wait 1.1");
        Assert.Empty(Sounds());
    }

    [Fact]
    public void SingleSlotAndMutedSounds()
    {
        // Without the home wait, every play before 1 s stays silent.
        Start(home: false);
        EventName[] all = Enum.GetValues<EventName>();
        foreach (EventName e in all) M_Audio.I.Play(e);
        Assert.Empty(Sounds());
        Run("wait 1.1");
        foreach (EventName e in all.Concat(all)) M_Audio.I.Play(e);
        M_Audio.I.Play(EventName.MenuChoose, true);
        M_Audio.I.Play(EventName.MenuChoose, true);
        // The counts are listed in enum declaration order, after two plays of every event plus two
        // forced MenuChoose plays.
        Assert.Equal("2,1,2,1,1,1,3,1,1", string.Join(",", all.Select(e => Sounds().Split(',').Count(n => n == e + ""))));
        Run("wait 1.1");
        Assert.Empty(Sounds());
        // Two quick ButtonClicks leave one source, while a forced MenuChoose still plays.
        M_Audio.I.ButtonClick();
        M_Audio.I.ButtonClick();
        M_Audio.I.Play(EventName.MenuChoose, true);
        Assert.Equal("ButtonClick,MenuChoose", Sounds());
    }

    [Fact]
    public void SmallViewScripts()
    {
        Start();
        Assert.Contains("50.0 fps", GUI.Labels);
        Image image = C<Image>("ImageRandomColor");
        Text text = C<Text>("TextRandomColor");
        // The colours are first set out of range, so the later check proves that the scene change
        // picked palette colours.
        image.color = text.color = new Color(9, 9, 9);
        Game();
        Transform area = Find("GameCont").transform;
        // In the game scene the game area is shifted to x -3 and scaled by 6/7.
        Assert.Equal(new Vector3(-3, 0, 0), area.localPosition);
        Assert.Equal(6f / 7, area.localScale.x, 4);
        Run("wait 0.6", "M_Menu.ChooseScene 1");
        Assert.Contains(image.color, M_Color.I.Colors);
        Assert.Contains(text.color, M_Color.I.Colors);
        var temp = new GameObject("Temp", typeof(DestroyGO));
        // DestroyGO removes its object after destroyDelay: it is still alive at 0.3 s and gone by
        // 0.34 s.
        temp.GetComponent<DestroyGO>().destroyDelay = 0.3f;
        Run("wait 0.3");
        Assert.True(temp);
        Run("wait 0.04");
        Assert.False(temp);
    }
}
