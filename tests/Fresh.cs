using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the app does on a new device: an empty world and a new process's statics.
/// </summary>
public abstract class Fresh
{
    static readonly string adUnitId = PluginsConfiguration.adMobAndroidInterstitialId;

    protected Fresh()
    {
        EngineLoop.Reset();
        typeof(KeepContainerAlive).GetField("objectCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        PluginsConfiguration.adMobAndroidInterstitialId = adUnitId;
        GameManager.volume = 1;
    }

    protected static CarBehaviour Car { get { return GameManager.instance.playerCarBehaviour; } }
    protected static PoliceBehaviour Police { get { return (PoliceBehaviour)Object.FindObjectOfType(typeof(PoliceBehaviour)); } }

    /// <summary>Starts at the menu and loads the game, as the player does.</summary>
    protected static void Game(bool police = false)
    {
        Scenes.Load(0);
        Scenes.Load(1);
        if (!police) Object.DestroyImmediate(Police.gameObject);
    }

    protected static void Pedal(int direction) { PlayerInput.instance.buttonDirection = direction; }
    protected static void Wait(float seconds) { EngineLoop.Run(seconds); }
}
