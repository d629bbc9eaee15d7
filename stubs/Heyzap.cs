// Stand-in for the Heyzap ads SDK: ads load at once locally and report to the set listeners.
using System;
using System.IO;
using UnityEngine;

namespace Heyzap;

public class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    public static string RemoteDataFile;
    static Action<string, string> net;

    internal static void Log(string s) => Debug.Log("Heyzap: " + s);

    public static void SetNetworkCallbackListener(Action<string, string> listener)
    {
        Log("network listener set");
        net = listener;
    }

    public static void Start(string publisherId, int options)
    {
        Log("started");
        net?.Invoke("heyzap", "initialized");
    }

    public static string GetRemoteData()
    {
        Log("remote data from " + (RemoteDataFile ?? "nowhere"));
        return string.IsNullOrEmpty(RemoteDataFile) ? "{}" : File.ReadAllText(RemoteDataFile);
    }

    public static void ShowMediationTestSuite() => Log("mediation test suite");

    public static void Reset()
    {
        net = HZBannerAd.l = HZInterstitialAd.l = HZIncentivizedAd.l = HZVideoAd.l = null;
        HZInterstitialAd.a = HZIncentivizedAd.a = HZIncentivizedAd.ViewerSkips = false;
        RemoteDataFile = null;
    }
}

public class HZBannerShowOptions
{
    public const string POSITION_BOTTOM = "bottom";
    public string Position;
}

public class HZAd<T>
{
    internal static Action<string, string> l;
    internal static bool a;
    internal static string N => typeof(T).Name[2..^2].ToLower() + " ";

    public static void SetDisplayListener(Action<string, string> listener)
    {
        HeyzapAds.Log(N + "listener set");
        l = listener;
    }
}

public class HZFullScreenAd<T> : HZAd<T>
{
    public static void Fetch()
    {
        HeyzapAds.Log(N + "fetched");
        a = true;
    }

    public static bool IsAvailable()
    {
        HeyzapAds.Log(N + "available: " + a);
        return a;
    }

    public static void Show()
    {
        string r = typeof(T) == typeof(HZInterstitialAd) ? "hide" : HZIncentivizedAd.ViewerSkips ? "incentivized_result_incomplete" : "incentivized_result_complete";
        HeyzapAds.Log(N + (a ? "shown, " + r : "not available"));
        if (a)
        {
            a = false;
            if (r == "hide")
                l?.Invoke("show", "");
            l?.Invoke(r, "");
        }
    }
}

public class HZInterstitialAd : HZFullScreenAd<HZInterstitialAd>
{
}

public class HZIncentivizedAd : HZFullScreenAd<HZIncentivizedAd>
{
    public static bool ViewerSkips;
}

public class HZVideoAd : HZAd<HZVideoAd>
{
}

public class HZBannerAd : HZAd<HZBannerAd>
{
    public static void ShowWithOptions(HZBannerShowOptions options)
    {
        HeyzapAds.Log(N + "shown at " + options.Position);
        l?.Invoke("loaded", "");
    }

    public static bool GetCurrentBannerDimensions(out Rect r)
    {
        r = new Rect(0, 0, 320, 50);
        HeyzapAds.Log(N + "is 320x50");
        return true;
    }

    public static void Hide() => HeyzapAds.Log(N + "hidden");

    public static void Destroy() => HeyzapAds.Log(N + "destroyed");
}
