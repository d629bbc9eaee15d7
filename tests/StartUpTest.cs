/*
 * Checks start-up: the loading screen (scene 0), then home without an account, then one
 * interstitial and a banner.
 */
using UnityEngine;
using Xunit;

public class StartUpTest : GameTest
{
    [Fact]
    public void LoadingThenHomeWithoutAccount()
    {
        Start(home: false);
        Assert.Equal("(0)", Stack);
        Run("wait 0.6");
        Assert.Equal("Loading.", Find("LoadingText").GetComponent<UnityEngine.UI.Text>().text);
        // Playing a sound during loading must create no AudioSource.
        M_Audio.I.Play(EventName.HitBox);
        Assert.Empty(Object.FindObjectsOfType<AudioSource>());
        Run("wait 0.5");
        Assert.Equal("(1)", Stack);
        Assert.Contains("SetUserId null", Log);
        Assert.Equal("SignOut", Find("SignInOutImage").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Run("wait 0.7");
        Assert.Equal("(1)", Stack);
        Assert.Equal(1, M_MoreGames.I.interstitial_open_count);
        Run("wait 0.5");
        Assert.True(M_Heyzap.I.IsBannerShow());
    }
}
