using UnityEngine;

/// <summary>
/// Holds the powerup in use and the shield's material.
/// </summary>
public class PowerupManager : SingletonBehaviour<PowerupManager>
{
	public enum Powerup { None, Shield, Shrink, Police }

	public Material shield;
	public Powerup currentPowerup;
}
