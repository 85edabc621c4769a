/*
 * Shows AdMob interstitial ads to users who are not paid users, keeping one ad loaded in advance.
 * Start subscribes to the plugin's receive and fail events and makes the first request. Each time
 * an ad is presented, the next one is requested. The preloading flag blocks duplicate requests
 * until the receive or fail handler clears it.
 */
using UnityEngine;

/// <summary>
/// Manages the AdMob interstitial ads.
/// </summary>
public class AdMobController : SingletonBehaviour<AdMobController>
{
	#region Inspector
	public bool showDebug;
	#endregion

	#region Attirbutes
	[HideInInspector] public bool interstitialReady = false;
	bool preloading = false;
	#endregion

	#region Unity lifecicle
	/// <summary>
	/// Init function.
	/// </summary>
	private void Start()
	{
		// Paid users never get the event handlers or a first request, so no ad is loaded for them.
		if(GlobalPreferences.isPaidUser)
			return;

		AdMob.interstitialFailedToReceiveAdEvent+=AdMob_interstitialFailedToReceiveAdEvent;
		AdMob.interstitialReceivedAdEvent+=AdMob_interstitialReceivedAdEvent;

		PreloadInterstitial();

		AdMobAndroidManager.dismissingScreenEvent += delegate {
			if(showDebug) Debug.Log("AdMob: Screen dissmissed");
		};
		AdMobAndroidManager.interstitialPresentingScreenEvent += delegate {
			if(showDebug) Debug.Log("AdMob: presenting screen.");
			// Requesting again as soon as an ad is on screen means a later ShowAd can find the
			// next one loaded.
			PreloadInterstitial();
		};
	}
	#endregion

	#region ADMOB
	private void AdMob_interstitialFailedToReceiveAdEvent(string error)
	{
		preloading = false;
		if(showDebug) Debug.Log("AdMob: failed to receive ad: " + error);
	}

	private void AdMob_interstitialReceivedAdEvent()
	{
		preloading = false;
		interstitialReady = true;
		if(showDebug) Debug.Log("AdMob: intersitital received");
	}

	public void PreloadInterstitial()
	{
		if(showDebug) Debug.Log("Admob: requesting interstitial");
        
		// While a request is outstanding, this does nothing. Only the received and failed handlers
		// reset preloading.
		if(!AdMob.isInterstitalReady() && !preloading)
		{
			preloading = true;
			AdMob.requestInterstital(PluginsConfiguration.adMobAndroidInterstitialId, PluginsConfiguration.adMobIOSInterstitialId);
		}
	}

	public void ShowAd()
	{
		if(GlobalPreferences.isPaidUser)
			return;
		
		if(showDebug) Debug.Log("AdMob: try to show interstitial");

		// If no ad is loaded, nothing is shown and no new request is made here.
		if(AdMob.isInterstitalReady())
		{
			interstitialReady = false;
			AdMob.displayInterstital();
		}
	}
	#endregion
}
