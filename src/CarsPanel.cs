using UnityEngine;

/// <summary>
/// The menu's car panels.
/// </summary>
public class CarsPanel : SingletonBehaviour<CarsPanel>
{
	public GameObject[] panels;

	public void HidePanels()
	{
		foreach (GameObject panel in panels)
			panel.SetActive(false);
	}
}
