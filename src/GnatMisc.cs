using UnityEngine;

public static class GnatMisc
{
	/// <summary>
	/// The vector less its part along the plane's normal.
	/// </summary>
	public static Vector3 ProjectOntoPlane(Vector3 vector, Vector3 normal)
	{
		return vector - normal * (Vector3.Dot(vector, normal) / Vector3.Dot(normal, normal));
	}
}
