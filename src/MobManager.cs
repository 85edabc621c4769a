using UnityEngine;

/// <summary>
/// Holds the traffic settings and the police state.
/// </summary>
public class MobManager : SingletonBehaviour<MobManager>
{
	public float mobSpeed = 10;		//The lowest speed any car can go to, in m/s.
	public bool twoWayTraffic;
	public int clearLane = -1;		//Lane kept free of traffic, -1 for none.
	public bool policeExists;

	public void PoliceDied()
	{
		policeExists = false;
	}
}
