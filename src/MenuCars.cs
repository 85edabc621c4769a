using UnityEngine;

/// <summary>
/// The cars shown in the menu.
/// </summary>
public class MenuCars : SingletonBehaviour<MenuCars>
{
	/// <summary>
	/// The car shown, the one the player drives and upgrades.
	/// </summary>
	public int selectedCar
	{
		get { return GlobalPreferences.currentCar; }
	}
}
