/*
 * Loads the menu scene and presses its buttons to check upgrade purchases and the close-tab
 * button. One test also checks that the plugins container survives loading the game. Each test
 * starts from the reset world of the base class.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Fresh
{
    /// <summary>
    /// Reads the Price label under the named button.
    /// </summary>
    static string Price(string button) { return GameObject.Find(button).transform.FindChild("Price").GetComponent<UILabel>().text; }

    [Fact]
    public void UpgradeButtonsSellLevelsUpToMax()
    {
        GlobalPreferences.gold = 8000;
        Scenes.Load(0);
        Assert.Equal("1000 $", Price("Speed"));
        // 8000 gold buys speed at 1000, 2250 and 3500, leaving 1250; the button then shows Max and
        // is disabled, and handling at 1000 leaves 250.
        Scenes.Press("Speed");
        Assert.Equal(7000, GlobalPreferences.gold);
        Assert.Equal(1, GlobalPreferences.GetSpeedUpgrades(0));
        Assert.Equal("2250 $", Price("Speed"));
        Scenes.Press("Speed");
        Assert.Equal("3500 $", Price("Speed"));
        Scenes.Press("Speed");
        Assert.Equal("Max", Price("Speed"));
        Assert.False(GameObject.Find("Speed").GetComponent<UIButton>().isEnabled);
        Scenes.Press("Handling");
        Assert.Equal(250, GlobalPreferences.gold);
        Assert.Equal(1, GlobalPreferences.GetHandlingUpgrades(0));
        Assert.Null(GameObject.Find("NotEnoughCash"));

        // Braking costs 1000, so with 250 the press only shows NotEnoughCash.
        Scenes.Press("Braking");
        Assert.NotNull(GameObject.Find("NotEnoughCash"));
        Assert.Equal(250, GlobalPreferences.gold);
        Assert.Equal(0, GlobalPreferences.GetBrakesUpgrades(0));
        Assert.Equal("1000 $", Price("Braking"));
    }

    [Fact]
    public void CloseTabHidesThePanels()
    {
        Scenes.Load(0);
        Assert.NotNull(GameObject.Find("CarList"));
        Scenes.Press("CloseTab");
        Assert.Null(GameObject.Find("CarList"));
        Assert.Null(GameObject.Find("CarStats"));
    }

    [Fact]
    public void PluginsContainerIsKeptAndItsCopyRemoved()
    {
        Scenes.Load(0);
        AdMobController ads = AdMobController.instance;
        // Loading the game keeps the menu's ad controller and starts analytics once.
        Scenes.Load(1);
        Assert.Same(ads, AdMobController.instance);
        Assert.Single(FlurryAndroid.sessions);
    }
}
