// Stand-ins for the AdMob plugin (an ad service: interstitials load at once, or fail where the
// ad unit id is empty) and the Flurry plugin (analytics: sessions are recorded), and for NGUI's
// UILabel and UIButton.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdMob
{
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;
    /// <summary>What the ad service has seen: requests made and ads shown.</summary>
    public static int requests, shown;
    static bool loaded;

    internal static void Reset()
    {
        interstitialReceivedAdEvent = null;
        interstitialFailedToReceiveAdEvent = null;
        requests = shown = 0;
        loaded = false;
        AdMobAndroidManager.Reset();
    }

    public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
    {
        requests++;
        if (string.IsNullOrEmpty(androidAdUnitId))
        {
            interstitialFailedToReceiveAdEvent?.Invoke("no ad unit id");
            return;
        }
        loaded = true;
        interstitialReceivedAdEvent?.Invoke();
    }

    public static bool isInterstitalReady() { return loaded; }

    /// <summary>Shows the loaded ad, using it up.</summary>
    public static void displayInterstital()
    {
        if (!loaded) return;
        loaded = false;
        shown++;
        AdMobAndroidManager.Show();
    }
}

public static class AdMobAndroidManager
{
    public static event Action interstitialPresentingScreenEvent, dismissingScreenEvent;

    internal static void Reset() { interstitialPresentingScreenEvent = dismissingScreenEvent = null; }

    internal static void Show()
    {
        interstitialPresentingScreenEvent?.Invoke();
        dismissingScreenEvent?.Invoke();
    }
}

public static class FlurryAndroid
{
    /// <summary>The API keys of the sessions started.</summary>
    public static readonly List<string> sessions = new List<string>();

    public static void onStartSession(string apiKey, bool logging, bool crashReports) { sessions.Add(apiKey); }
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
