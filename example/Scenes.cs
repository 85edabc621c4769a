/*
 * Builds in code the objects of the game's two levels, and plays taps on them. Load clears the old
 * level, builds the menu for level 0 or the game for any other level, and runs one frame. New
 * makes every root inactive, so components added to it wake only once their fields are set and the
 * root is activated. Children made by Hidden stay off even then.
 */
using UnityEngine;

/// <summary>
/// The host's part of a scene load: builds the menu (level 0) and the game (level 1) the way the
/// scene files would. Each object is made inactive, its components added and their inspector
/// fields set, then activated. Missing art is a blank placeholder.
/// </summary>
public static class Scenes
{
    /// <summary>Loads the level, builds its scene and runs its first frame.</summary>
    public static void Load(int level)
    {
        Application.LoadLevel(level);
        if (level == 0) BuildMenu();
        else BuildGame();
        EngineLoop.Frame();
    }

    /// <summary>An NGUI tap on the named object; a disabled button takes none.</summary>
    public static void Press(string name)
    {
        GameObject target = GameObject.Find(name);
        UIButton button = target.GetComponent<UIButton>();
        // A disabled button ignores the tap entirely, while an object with no UIButton still takes
        // it.
        if (button != null && !button.isEnabled) return;
        // Press down, press up, then click, in the order a tap delivers them.
        target.SendMessage("OnPress", true);
        target.SendMessage("OnPress", false);
        target.SendMessage("OnClick");
    }

    static GameObject New(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Only roots are switched off here. A child is parented before any component is added, so
        // it sits inactive under its root until the root is activated.
        if (parent == null) go.SetActive(false);
        go.transform.parent = parent;
        // Set after the parent, so x, y and z are relative to it; for a root they are world
        // coordinates.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = New(name, parent);
        // Switched off on its own, so it stays hidden when its root is activated, until code calls
        // SetActive(true) on it.
        go.SetActive(false);
        return go;
    }

    static void Plugins()
    {
        GameObject plugins = New("Plugins");
        plugins.AddComponent<KeepContainerAlive>();
        plugins.AddComponent<AdMobController>();
        plugins.AddComponent<FlurryController>();
        plugins.AddComponent<FacebookController>();
        plugins.SetActive(true);
    }

    static void BuildMenu()
    {
        Plugins();
        GameObject cars = New("MenuCars");
        cars.AddComponent<MenuCars>();
        cars.SetActive(true);

        GameObject menu = New("MenuPanelManager");
        // The cash panel starts hidden; MenuPanelManager.NotEnoughCash is what shows it.
        menu.AddComponent<MenuPanelManager>().notEnoughCashPanel = Hidden("NotEnoughCash", menu.transform);
        menu.SetActive(true);

        GameObject carsPanel = New("CarsPanel");
        carsPanel.AddComponent<CarsPanel>().panels = new[] { New("CarList", carsPanel.transform), New("CarStats", carsPanel.transform) };
        New("CloseTab", carsPanel.transform).AddComponent<TabCloseButton>();
        carsPanel.SetActive(true);

        GameObject upgrades = New("Upgrades");
        foreach (UpgradesButtons.UpgradeType type in new[] { UpgradesButtons.UpgradeType.Speed, UpgradesButtons.UpgradeType.Handling, UpgradesButtons.UpgradeType.Braking })
        {
            // The enum names Speed, Handling and Braking, and the child name Price, are what
            // Program.Show looks these buttons up by.
            GameObject button = New(type.ToString(), upgrades.transform);
            button.AddComponent<UIButton>();
            UpgradesButtons upgrade = button.AddComponent<UpgradesButtons>();
            upgrade.upgradeType = type;
            upgrade.priceLabel = New("Price", button.transform).AddComponent<UILabel>();
        }
        upgrades.SetActive(true);
    }

    static void BuildGame()
    {
        Plugins();
        GameObject prefabs = New("Prefabs"); // never active: what the scene instantiates from
        GameObject player = PlayerCar(prefabs.transform);

        GameObject managers = New("GameManager");
        GameManager game = managers.AddComponent<GameManager>();
        // Assigned before either object is active; GameManager.Start later calls ApplyUpgrades on
        // this car.
        game.playerCarBehaviour = player.GetComponent<CarBehaviour>();
        GameObject pop = New("Pop", managers.transform);
        // Hidden by its renderer rather than by deactivation, so PopEffect can flash it by
        // switching the renderer on and off.
        pop.AddComponent<MeshRenderer>().enabled = false;
        game.pop = pop.AddComponent<PopEffect>();
        managers.AddComponent<MobManager>().twoWayTraffic = true;
        managers.AddComponent<PowerupManager>().shield = new Material(Shader.Find("Custom/Shield"));
        managers.AddComponent<PlayerInput>();
        managers.AddComponent<CurvatureManager>();
        managers.SetActive(true);

        GameObject hud = New("HUD");
        HUD display = hud.AddComponent<HUD>();
        display.oppositeDirectionGizmo = Gizmo("OppositeDirection", hud.transform);
        display.currentBonusGizmo = Gizmo("CurrentBonus", hud.transform);
        display.bonusPopupLabel = New("BonusPopup", hud.transform).AddComponent<UILabel>();
        hud.SetActive(true);

        // Activated after the managers and the HUD are live, so their singletons can be found if
        // the car's scripts look them up as they wake.
        player.SetActive(true);

        // 12 units behind the player's car, which stands at the origin, and one unit to its right.
        GameObject police = New("PoliceCar", null, 1, 0, -12);
        police.AddComponent<Rigidbody>();
        police.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.5f, 4.5f);
        PoliceBehaviour chase = police.AddComponent<PoliceBehaviour>();
        chase.carEngineSound = Sound("PoliceEngine", prefabs.transform);
        chase.tireBurnSound = Sound("PoliceTires", prefabs.transform);
        chase.policeSirenSound = Sound("Siren", prefabs.transform);
        chase.chassis = Mesh("Chassis", police.transform, new Material(Shader.Find("Diffuse")));
        police.SetActive(true);

        GameObject shadowZone = New("ShadowZone", null, 0, 0, 150);
        shadowZone.tag = "Shadow";
        BoxCollider zone = shadowZone.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        // With the zone centred at z 150, the trigger spans z 135 to 165 and x -7 to 7, wider than
        // the road's -6 to 6.
        zone.size = new Vector3(14, 6, 30);
        shadowZone.SetActive(true);
    }

    static GameObject PlayerCar(Transform prefabs)
    {
        GameObject car = New("PlayerCar");
        CarBehaviour behaviour = car.AddComponent<CarBehaviour>();
        // Read straight after CarBehaviour is added, so adding CarBehaviour must bring a
        // BoxCollider with it.
        car.GetComponent<BoxCollider>().size = new Vector3(1.8f, 1.5f, 4.5f);
        behaviour.carPaints = new[] { Paint(), Paint() };
        behaviour.wheelPaints = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
        behaviour.chassis = Mesh("Chassis", car.transform, behaviour.carPaints[0]);
        behaviour.wheels = new MeshRenderer[4];
        for (int i = 0; i < 4; i++)
            behaviour.wheels[i] = Mesh("Wheel" + i, car.transform, behaviour.wheelPaints[0]);
        // In these 8 by 8 pictures, red fills pixels 0 to 7 and blue fills pixels 8 to 15, one row
        // each; the rest stay clear.
        behaviour.stickers = new[] { new Sticker { Image = Picture(new Color(1, 0, 0), 0, 8) }, new Sticker { Image = Picture(new Color(0, 0, 1), 8, 16) } };
        Mesh("Plane", car.transform, new Material(Shader.Find("Shadow")));
        behaviour.redLights = Hidden("RedLights", car.transform);

        GameObject skidmark = New("Skidmark", prefabs);
        skidmark.AddComponent<SkidmarkBehaviour>();
        // The generators sit 0.8 to either side of the car's centre, at z -1.5, and both
        // instantiate the one skid piece kept under Prefabs.
        New("skidleft", car.transform, -0.8f, 0, -1.5f).AddComponent<SkidmarkGenerator>().skidmark = skidmark;
        New("skidright", car.transform, 0.8f, 0, -1.5f).AddComponent<SkidmarkGenerator>().skidmark = skidmark;

        behaviour.carEngineSound = Sound("Engine", prefabs);
        behaviour.carEngineAccelSound = Sound("EngineRev", prefabs);
        behaviour.tireBurnSound = Sound("Tires", prefabs);
        return car;
    }

    static HUDGizmo Gizmo(string name, Transform hud)
    {
        GameObject go = Hidden(name, hud);
        HUDGizmo gizmo = go.AddComponent<HUDGizmo>();
        gizmo.label = go.AddComponent<UILabel>();
        return gizmo;
    }

    static MeshRenderer Mesh(string name, Transform parent, Material material)
    {
        MeshRenderer mesh = New(name, parent).AddComponent<MeshRenderer>();
        mesh.material = material;
        return mesh;
    }

    static AudioSource Sound(string name, Transform prefabs)
    {
        return New(name, prefabs).AddComponent<AudioSource>();
    }

    /// <summary>A car paint: the shader that shades in shadow zones, and a blank white texture.</summary>
    static Material Paint()
    {
        var paint = new Material(Shader.Find("Custom/Color mask cubemap"));
        // _AR is the value Program.Show prints for the player's chassis; both floats start at 1.
        paint.SetFloat("_AR", 1);
        paint.SetFloat("_RRO", 1);
        // Texture slot 0 gets an all-white, fully opaque picture, since the range 0 to 64 covers
        // every pixel.
        paint.SetTexture(0, Picture(new Color(1, 1, 1), 0, 64));
        return paint;
    }

    /// <summary>An 8 by 8 picture, opaque in the given colour from pixel 'from' to 'to', clear elsewhere.</summary>
    static Texture2D Picture(Color color, int from, int to)
    {
        // Colors default to all zeros, so pixels outside the range stay clear with alpha 0; new
        // Color(r, g, b) gives alpha 1.
        var pixels = new Color[64];
        for (int i = from; i < to; i++) pixels[i] = color;
        var picture = new Texture2D(8, 8);
        picture.SetPixels(pixels);
        return picture;
    }
}
