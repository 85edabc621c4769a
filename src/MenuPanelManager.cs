/*
 * Shows the menu's not-enough-cash panel when asked, through its singleton.
 */
using UnityEngine;

public class MenuPanelManager : SingletonBehaviour<MenuPanelManager>
{
	public GameObject notEnoughCashPanel;

	public void NotEnoughCash()
	{
		notEnoughCashPanel.SetActive(true);
	}
}
