/*
 * A click handler that hides the car panels through CarsPanel's shared instance.
 */
using UnityEngine;

public class TabCloseButton : MonoBehaviour 
{
	
	public void OnClick()
	{
		CarsPanel.instance.HidePanels();
	}
}
