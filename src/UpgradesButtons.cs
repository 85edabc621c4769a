/*
 * Shows the price of one car upgrade (speed, handling or braking) on a button and buys that
 * upgrade when the button is pressed. RefreshMenu reads the selected car's level for this upgrade
 * type, then sets the price, the label and whether the button is enabled. A press compares gold
 * with that price, upgrades the car and deducts the cost. It then broadcasts RefreshMenu from the
 * root so every upgrade button under it updates.
 */
using UnityEngine;

public class UpgradesButtons : MonoBehaviour 
{
	public enum UpgradeType
	{
		Speed,
		Handling,
		Braking
	}
	
	
	public UpgradeType upgradeType;
    public UILabel priceLabel;
	/// <summary>
	/// Set by RefreshMenu, and -1 once the upgrade is at its highest level.
	/// </summary>
	float price = 2000;
	
	void Start()
	{
		RefreshMenu();
	}
	
    void RefreshMenu()
    {
		if(upgradeType == UpgradeType.Speed)
		{
			if(GlobalPreferences.GetSpeedUpgrades(MenuCars.instance.selectedCar) == 3)
			{
				// Level 3 is the cap, so the price becomes -1.
				price = -1;
			}
			else
			{
				// The price grows by 1250 per level from a base of 1000, so level 0 costs 1000 and
				// level 2 costs 3500.
				price = (GlobalPreferences.GetSpeedUpgrades(MenuCars.instance.selectedCar) * 1250) + 1000;
			}
		}
		else if (upgradeType == UpgradeType.Handling)
		{
			if(GlobalPreferences.GetHandlingUpgrades(MenuCars.instance.selectedCar) != 3)
			{
				price = (GlobalPreferences.GetHandlingUpgrades(MenuCars.instance.selectedCar) * 1250) + 1000;
			}
			else 
			{
				price = -1;
				
			}
		}
		else if (upgradeType == UpgradeType.Braking)
		{
			if(GlobalPreferences.GetBrakesUpgrades(MenuCars.instance.selectedCar) != 3)
			{
				price = (GlobalPreferences.GetBrakesUpgrades(MenuCars.instance.selectedCar) * 1250) + 1000;
			}
			else 
			{
				price = -1;
				
			}
		}
		
		// Any price that is not positive shows Max and disables the button.
		if(price > 0)
		{
			priceLabel.text = price.ToString("0") + " $";
			gameObject.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			priceLabel.text = "Max";
			gameObject.GetComponent<UIButton>().isEnabled = false;
		}
    }
	
	/// <summary>
	/// Reacts only to the press going down, not to the release.
	/// </summary>
	void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			if(upgradeType == UpgradeType.Speed)
			{
				// With too little gold, the not-enough-cash notice is shown and nothing is bought.
				if(GlobalPreferences.gold >= price)
				{
					GlobalPreferences.UpgradeSpeed(GlobalPreferences.currentCar);
					// The cast drops nothing, because every price is a whole number.
					GlobalPreferences.gold -= (int)price;
				}
				else
				{
					MenuPanelManager.instance.NotEnoughCash();
				}
			}
			else if(upgradeType == UpgradeType.Handling)
			{
				if(GlobalPreferences.gold >= price)
				{
					GlobalPreferences.UpgradeHandling(GlobalPreferences.currentCar);
					GlobalPreferences.gold -= (int)price;
				}
				else
				{
					MenuPanelManager.instance.NotEnoughCash();
				}
			}
			else if(upgradeType == UpgradeType.Braking)
			{
				if(GlobalPreferences.gold >= price)
				{
					GlobalPreferences.UpgradeBrakes(GlobalPreferences.currentCar);
					GlobalPreferences.gold -= (int)price;
				}
				else
				{
					MenuPanelManager.instance.NotEnoughCash();
				}
			}
			
			// Runs even after a failed purchase. DontRequireReceiver lets objects without
			// RefreshMenu ignore the message.
			transform.root.BroadcastMessage("RefreshMenu",SendMessageOptions.DontRequireReceiver);
		}
	}
}
