using UnityEngine;

/// <summary>
/// Holds the state of the running game: the player's car, the pause and death flags, and the score.
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
	public CarBehaviour playerCarBehaviour;
	public PopEffect pop;

	public bool pause;
	public bool playerDied;
	public bool doubleScore;

	public float score;
	public float distanceTravelled;
	public float distanceAbove100kmh;
	public float oppositeDirection;

	public static float volume = 1;

	public Transform playerTransform
	{
		get { return playerCarBehaviour.transform; }
	}

	void Start()
	{
		// The upgrades bought in the menu take effect when the game scene starts.
		playerCarBehaviour.ApplyUpgrades();
	}

	public void KillPlayer(bool respawn)
	{
		playerDied = true;
		playerCarBehaviour.DisableSteering();
	}
}
