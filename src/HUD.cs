using UnityEngine;

/// <summary>
/// The in-game display: the oncoming-side counter, the current powerup and the bonus popup.
/// </summary>
public class HUD : SingletonBehaviour<HUD>
{
	public HUDGizmo oppositeDirectionGizmo;
	public HUDGizmo currentBonusGizmo;
	public UILabel bonusPopupLabel;

	public void BonusScorePopup(int count, int points)
	{
		bonusPopupLabel.text = "+" + points;
	}
}
