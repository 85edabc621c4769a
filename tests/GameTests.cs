/*
 * Drives the game scene through the simulated engine loop and checks driving, steering, scoring,
 * sound, shading, skidmarks, police traffic, powerups, upgrades and paint against measured
 * numbers. Each test builds on the base class, which resets the world and statics, then loads the
 * menu and the game. Prefs set before Game() therefore take effect when the scene starts. Time
 * moves only through Wait, so every range below is tied to those waits.
 */
using UnityEngine;
using Xunit;

public class GameTests : Fresh
{
    [Fact]
    public void PedalsDriveTheCar()
    {
        Game();
        Pedal(1);
        // Full throttle gives 12–16 after 3 s but only 16.5–17.1 after 20 s, so most of the gain
        // comes early.
        Wait(3);
        float afterThree = Car.speed;
        Wait(17);
        Assert.InRange(afterThree, 12f, 16f);
        Assert.InRange(Car.speed, 16.5f, 17.1f);
        Assert.False(Car.redLights.activeSelf);

        // Within 0.1 s braking lights the red lights and lays a skidmark; after 2 s more speed is
        // down to 10–10.6 and skids have stopped while the pedal is still held.
        Pedal(-1);
        Wait(0.1f);
        Assert.True(Car.redLights.activeSelf);
        Assert.NotNull(GameObject.Find("Skidmark(Clone)"));
        Wait(2);
        Assert.InRange(Car.speed, 10f, 10.6f);
        Assert.False(Car.leftSkid.generateSkids);
    }

    [Fact]
    public void NoPedalDriftsBackToMinSpeed()
    {
        Game();
        // With no pedal, 12 falls to 10.4–10.55 in 10 s.
        Car.speed = 12;
        Wait(10);
        Assert.InRange(Car.speed, 10.4f, 10.55f);
    }

    [Fact]
    public void TiltSteersWithinTheBoundaries()
    {
        Game();
        // A 0.6 tilt held 3 s brings x to 4.4–4.5, the opposite tilt mirrors it, and zero tilt
        // holds x to two decimals.
        Input.acceleration = new Vector3(0.6f, 0, 0);
        Wait(3);
        Assert.InRange(Car.transform.position.x, 4.4f, 4.5f);
        Input.acceleration = new Vector3(-0.6f, 0, 0);
        Wait(4);
        Assert.InRange(Car.transform.position.x, -4.5f, -4.4f);
        Input.acceleration = Vector3.zero;
        float x = Car.transform.position.x;
        Wait(1);
        Assert.Equal(x, Car.transform.position.x, 2);
    }

    [Fact]
    public void ScoreFromFastDrivingDoubledOnTheOncomingSide()
    {
        Game();
        GameManager game = GameManager.instance;
        Pedal(1);
        // At 19, a second adds 19 distance but no score; at 20 it adds 11 score and 20 above-100
        // distance, and doubling makes the next second 22 (11 to 33).
        Car.speed = 19;
        Wait(1);
        Assert.Equal(0, game.score);
        Assert.Equal(19, game.distanceTravelled, 0);
        Assert.Equal(0, game.distanceAbove100kmh);

        Car.speed = 20;
        Wait(1);
        Assert.Equal(11, game.score, 1);
        Assert.Equal(20, game.distanceAbove100kmh, 1);
        game.doubleScore = true;
        Wait(1);
        Assert.Equal(33, game.score, 1);

        game.doubleScore = false;
        // In the left lane, one second adds 22, twice the plain 11; with two-way traffic off the
        // next second adds only 11 (22 + 11 = 33) and the gizmo hides.
        Car.targetX = -3;
        Wait(1);
        float before = game.score;
        Wait(1);
        Assert.Equal(22, game.score - before, 1);
        Assert.True(HUD.instance.oppositeDirectionGizmo.gameObject.activeSelf);
        Assert.InRange(float.Parse(HUD.instance.oppositeDirectionGizmo.label.text), 11, 33);
        Assert.InRange(game.oppositeDirection, 20, 40);

        MobManager.instance.twoWayTraffic = false;
        Wait(1);
        Assert.Equal(before + 33, game.score, 1);
        Assert.False(HUD.instance.oppositeDirectionGizmo.gameObject.activeSelf);
    }

    [Fact]
    public void EngineAndTyreSoundFollowThePedals()
    {
        Game();
        Pedal(1);
        Wait(2);
        // Throttle gives engine 1 and tyre 0, braking from 20 gives about 0.4 and 0.9, and
        // coasting gives 0.6 and 0.
        Assert.Equal(1, Car.carEngineSound.volume, 2);
        Assert.Equal(0, Car.tireBurnSound.volume, 2);
        Car.speed = 20;
        Pedal(-1);
        Wait(0.3f);
        Assert.InRange(Car.carEngineSound.volume, 0.3f, 0.45f);
        Assert.InRange(Car.tireBurnSound.volume, 0.8f, 1f);
        Pedal(0);
        Wait(1);
        Assert.Equal(0.6f, Car.carEngineSound.volume, 2);
        Assert.Equal(0, Car.tireBurnSound.volume, 2);
        // Halving the global volume halves the tyre band to 0.4–0.5.
        GameManager.volume = 0.5f;
        Car.speed = 20;
        Pedal(-1);
        Wait(0.3f);
        Assert.InRange(Car.tireBurnSound.volume, 0.4f, 0.5f);
    }

    [Fact]
    public void ShadowZoneDarkensThePaintAndRestoresIt()
    {
        Game();
        // The material is read once, so the zone must change this same instance: 0.5 after passing
        // z 140, back to 1 after 170.
        Material paint = Car.chassis.material;
        Wait(1);
        Assert.Equal(1, paint.GetFloat("_AR"), 2);
        Car.speed = 20;
        Pedal(1);
        while (Car.transform.position.z < 140) Wait(0.1f);
        Wait(1);
        Assert.Equal(0.5f, paint.GetFloat("_AR"), 2);
        Assert.Equal(0.5f, paint.GetFloat("_RRO"), 2);
        while (Car.transform.position.z < 170) Wait(0.1f);
        Wait(1);
        Assert.Equal(1, paint.GetFloat("_AR"), 2);
    }

    [Fact]
    public void SkidmarkPieceStaysWhereItWasLaid()
    {
        Game();
        // The piece keeps its laid x and z while the car moves more than 10 units on.
        Car.speed = 18;
        Pedal(-1);
        Wait(0.1f);
        Transform piece = GameObject.Find("Skidmark(Clone)").transform;
        Vector3 laid = piece.position;
        Wait(1);
        Assert.Equal(laid.z, piece.position.z, 3);
        Assert.Equal(laid.x, piece.position.x, 3);
        Assert.True(Car.transform.position.z > laid.z + 10);
    }

    [Fact]
    public void PoliceCatchesUpThenFallsBehindAndIsRemoved()
    {
        Game(police: true);
        Pedal(1);
        Assert.True(MobManager.instance.policeExists);
        // The player is held in the police car's lane, so it hits from behind; a score of 200 or
        // more is that bonus.
        while (Time.time < 17.4f)
        {
            Car.targetX = Police.transform.position.x; // the player keeps in front, in the police car's lane
            Wait(0.02f);
        }
        Assert.True(GameManager.instance.score >= 200, "the police car caught up and ran into the back");
        float gap = 0;
        // gap is read before each step, so it keeps the last distance while the police car still
        // existed.
        while (Police != null && Time.time < 25)
        {
            gap = Car.transform.position.z - Police.transform.position.z;
            Wait(0.02f);
        }
        Assert.Null(Police);
        Assert.InRange(gap, 14.5f, 16.5f);
        Assert.False(MobManager.instance.policeExists);
        Assert.False(GameManager.instance.playerDied);
    }

    [Theory]
    [InlineData("behind")]
    [InlineData("shield")]
    [InlineData("side")]
    public void PoliceCollisions(string hit)
    {
        Game(police: true);
        Wait(0.1f);
        Vector3 car = Car.transform.position;
        // Behind: 5 units back in the player's lane at 15. Otherwise: 1.7 to the left, level, at
        // 5.
        Police.speed = hit == "behind" ? 15 : 5;
        Police.targetX = hit == "behind" ? car.x : car.x - 1.7f;
        Police.transform.position = new Vector3(Police.targetX, 0, car.z - (hit == "behind" ? 5 : 0));
        if (hit == "shield") Car.Shield();
        float policeX = Police.targetX;
        Wait(0.02f);
        // Only the behind case waits, up to 60 steps of 0.02 s (1.2 s), until the score changes.
        for (int i = 0; i < 60 && hit == "behind" && GameManager.instance.score == 0; i++) Wait(0.02f);

        if (hit == "behind")
        {
            Assert.Equal(200, GameManager.instance.score);
            Assert.Equal("+200", HUD.instance.bonusPopupLabel.text);
            Assert.Equal(-1, Police.acceleration);
            // For example, a player at 15 leaves the police car at 12.
            Assert.Equal(0.8f * Car.speed, Police.speed, 3);
        }
        else if (hit == "shield")
        {
            // The shield pushes the police car about 1 further left and is used up at once.
            Assert.InRange(Police.targetX, policeX - 1.1f, policeX - 0.9f);
            Assert.False(Car.shieldOn);
            Wait(0.2f);
            Assert.Equal(PowerupManager.Powerup.None, PowerupManager.instance.currentPowerup);
            Assert.False(HUD.instance.currentBonusGizmo.gameObject.activeSelf);
        }
        Assert.Equal(hit == "side", GameManager.instance.playerDied);
    }

    [Fact]
    public void PowerupsLastFourSecondsPlusSixPerUpgradeLevel()
    {
        // Police upgrade level 1: shield and shrink last about 4 s, the police powerup 4 + 6 × 1 =
        // 10 s.
        PlayerPrefs.SetInt("powerupUpgradesPolice", 1);
        Game();
        HUDGizmo gizmo = HUD.instance.currentBonusGizmo;
        Car.Shield();
        Assert.Equal("Shield", gizmo.label.text);
        Wait(2);
        Assert.Equal(0.5f, gizmo.fill, 1);
        Wait(1.9f);
        Assert.True(Car.shieldOn);
        Wait(0.3f);
        Assert.False(Car.shieldOn);
        Assert.False(gizmo.gameObject.activeSelf);

        Renderer pop = GameManager.instance.pop.renderer;
        // Shrink gives scale 0.5, y 0.125 and shadow 1/3, all restored by 4.1 s.
        Car.Shrink();
        Assert.True(pop.enabled);
        Assert.Equal("Shrink", gizmo.label.text);
        Wait(0.5f);
        Assert.False(pop.enabled);
        Assert.Equal(0.5f, Car.transform.localScale.x);
        Assert.Equal(0.125f, Car.transform.position.y, 3);
        Assert.Equal(1 / 3f, Car.shadow.localScale.x, 3);
        Wait(3.6f);
        Assert.Equal(1, Car.transform.localScale.x);
        Assert.Equal(0, Car.transform.position.y, 3);
        Assert.Equal(1, Car.shadow.localScale.x);

        Car.Police();
        Assert.Equal(2, MobManager.instance.clearLane);
        Wait(9.9f);
        Assert.Equal(2, MobManager.instance.clearLane);
        Assert.Equal("Police", gizmo.label.text);
        Wait(0.2f);
        Assert.Equal(-1, MobManager.instance.clearLane);
        Assert.Equal(PowerupManager.Powerup.None, PowerupManager.instance.currentPowerup);
    }

    [Fact]
    public void PushCarShovesOnceAndTakesSteeringForAMoment()
    {
        Game();
        Input.acceleration = new Vector3(0.6f, 0, 0);
        float x = Car.targetX, speed = Car.speed;
        // Two pushes in one frame give targetX +2 and speed +5; tilt then carries the car to
        // rightBoundary.
        Car.PushCar(new Vector3(1, 0, 2));
        Car.PushCar(new Vector3(5, 0, 0));
        Wait(0.1f);
        Assert.Equal(x + 2, Car.targetX, 3);
        Assert.Equal(speed + 5, Car.speed, 1);
        Wait(2);
        Assert.Equal(Car.rightBoundary, Car.transform.position.x, 1);
    }

    [Fact]
    public void RespawnBlinksTheCarAndGivesSteeringBack()
    {
        Game();
        // Tilt can't move targetX for 1.2 s; the car shows again by 1.6 s and steers by 1.8 s.
        Car.RespawnBlink();
        Assert.False(Car.chassis.enabled);
        Input.acceleration = new Vector3(0.6f, 0, 0);
        float x = Car.targetX;
        Wait(1.2f);
        Assert.Equal(x, Car.targetX);
        Wait(0.4f);
        Assert.True(Car.chassis.enabled);
        Assert.True(Car.wheels[0].enabled);
        Wait(0.2f);
        Assert.True(Car.targetX > x + 0.5f);
    }

    [Fact]
    public void BoughtUpgradesApplyWhenTheGameStarts()
    {
        // Speed 2, handling 1 and brakes 3 give maxSpeed 19, strafeSpeed 6.75 and braking 0.85.
        PlayerPrefs.SetInt("speedUpgrades0", 2);
        PlayerPrefs.SetInt("handlingUpgrades0", 1);
        PlayerPrefs.SetInt("brakesUpgrades0", 3);
        Game();
        Assert.Equal(19, Car.maxSpeed);
        Assert.Equal(6.75f, Car.strafeSpeed);
        Assert.Equal(0.85f, Car.carBraking, 4);
    }

    [Fact]
    public void PaintRimsAndStickers()
    {
        PlayerPrefs.SetInt("currentCarPaint", 1);
        PlayerPrefs.SetInt("currentRims", 3);
        Game();
        Assert.Same(Car.carPaints[1], Car.chassis.material);
        Assert.Same(Car.wheelPaints[1], Car.wheels[3].material);

        Car.ChangeSticker(1);
        Color[] pixels = ((Texture2D)Car.chassis.material.GetTexture(0)).GetPixels();
        // The other pixel stays white, so each sticker replaces the one before.
        Assert.Equal(new Color(0, 0, 1), pixels[8]);
        Assert.Equal(new Color(1, 1, 1), pixels[0]);
        Car.ChangeSticker(2);
        pixels = ((Texture2D)Car.chassis.material.GetTexture(0)).GetPixels();
        Assert.Equal(new Color(1, 0, 0), pixels[0]);
        Assert.Equal(new Color(1, 1, 1), pixels[8]);
    }
}
