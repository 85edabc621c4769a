using UnityEngine;

/// <summary>
/// Base of the scripts that a scene holds once. instance is the live one in the scene, found on
/// first use and cached until it is destroyed; null where there is none.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T cached;

	public static T instance
	{
		get
		{
			if (cached == null)
				cached = (T)FindObjectOfType(typeof(T));
			return cached;
		}
	}
}
