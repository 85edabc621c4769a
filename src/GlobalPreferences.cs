using UnityEngine;

/// <summary>
/// The player's settings and purchases, kept in PlayerPrefs.
/// </summary>
public static class GlobalPreferences
{
	/// <summary>
	/// The purchase flag. Only the store's purchase sets it; nothing here does.
	/// </summary>
	public static bool isPaidUser
	{
		get { return PlayerPrefs.GetInt("isPaidUser") == 1; }
	}

	public static bool lowGraphics
	{
		get { return PlayerPrefs.GetInt("lowGraphics") == 1; }
	}

	public static int currentCarPaint
	{
		get { return PlayerPrefs.GetInt("currentCarPaint"); }
	}

	public static int currentRims
	{
		get { return PlayerPrefs.GetInt("currentRims"); }
	}

	public static int currentCar
	{
		get { return PlayerPrefs.GetInt("currentCar"); }
	}

	public static int gold
	{
		get { return PlayerPrefs.GetInt("gold"); }
		set { PlayerPrefs.SetInt("gold", value); }
	}

	// Upgrade levels run from 0 to 3, one key a car.
	public static int GetSpeedUpgrades(int car) { return PlayerPrefs.GetInt("speedUpgrades" + car); }
	public static int GetHandlingUpgrades(int car) { return PlayerPrefs.GetInt("handlingUpgrades" + car); }
	public static int GetBrakesUpgrades(int car) { return PlayerPrefs.GetInt("brakesUpgrades" + car); }

	public static void UpgradeSpeed(int car) { PlayerPrefs.SetInt("speedUpgrades" + car, GetSpeedUpgrades(car) + 1); }
	public static void UpgradeHandling(int car) { PlayerPrefs.SetInt("handlingUpgrades" + car, GetHandlingUpgrades(car) + 1); }
	public static void UpgradeBrakes(int car) { PlayerPrefs.SetInt("brakesUpgrades" + car, GetBrakesUpgrades(car) + 1); }

	/// <summary>
	/// The powerup upgrade levels, indexed as PowerupType.
	/// </summary>
	public static int[] GetPowerupUpgrades()
	{
		int[] levels = new int[System.Enum.GetValues(typeof(PowerupType)).Length];
		for (int i = 0; i < levels.Length; i++)
			levels[i] = PlayerPrefs.GetInt("powerupUpgrades" + (PowerupType)i);
		return levels;
	}
}
