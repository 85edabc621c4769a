using UnityEngine;

/// <summary>
/// Manages the analytics events of the application.
/// </summary>
public class FlurryController : SingletonBehaviour<FlurryController>
{
	private void Awake()
	{
		// Starts the analytics session once, when this object wakes.
		FlurryAndroid.onStartSession(PluginsConfiguration.flurryAndroidId, false, false);
	}
}
