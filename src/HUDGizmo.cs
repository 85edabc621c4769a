using UnityEngine;

/// <summary>
/// A HUD element with a label, shown and hidden by the game.
/// </summary>
public class HUDGizmo : MonoBehaviour
{
	public UILabel label;
	public float fill;		//Fraction of the powerup's time left.

	public void Show(float score)
	{
		label.text = score.ToString("0");
		gameObject.SetActive(true);
	}

	public void Show(PowerupManager.Powerup powerup)
	{
		label.text = powerup.ToString();
		fill = 1;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
