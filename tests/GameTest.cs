/*
 * Base class for every test. The constructor resets the scene host and the static state of each
 * stubbed service, clears the menu's selected scenes and routes Console output into Output. Start
 * then builds a Player, which Run feeds with script lines. Because all this state is static, the
 * assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using Firebase.Analytics;
using GooglePlayGames;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a cleared scene and drives the player's scene through its lines.
public abstract class GameTest
{
    protected readonly StringWriter Output = new StringWriter();
    protected Player player;

    protected GameTest()
    {
        Host.Clear();
        HeyzapAds.Reset();
        PlayGamesPlatform.Reset();
        FirebaseAnalytics.Reset();
        OneSignal.Reset();
        UnityPurchasing.Reset();
        M_Menu.SelectedSN00 = M_Menu.SelectedSN01 = M_Menu.SelectedSN02 = M_Menu.SelectedSN03 = M_Menu.SelectedSN04 = -1;
        // Log reads Output, so log assertions see only this test's lines.
        Console.SetOut(Output);
    }

    // Starts the player; home shows after the sign-in attempt at 1 s.
    protected void Start(string account = null, string remote = null, bool home = true)
    {
        PlayGamesPlatform.DeviceAccount = account;
        HeyzapAds.RemoteDataFile = remote;
        player = new Player(Output);
        // Passing home false skips the wait, so a test can act before the first second has passed.
        if (home) Run("wait 1.1");
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) player.Run(line);
    }

    protected static string Stack => Player.Stack();
    protected static GameObject Find(string name) => Player.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected string Log => Output.ToString();
}
