using UnityEngine;

public static class StraightEndlessGenerator
{
	/// <summary>
	/// The index, 0 at the left, of the lane x lies in. The road has four lanes, 3 wide, between
	/// -6 and 6.
	/// </summary>
	public static int XTrack(float x)
	{
		return Mathf.Clamp((int)((x + 6) / 3), 0, 3);
	}
}
