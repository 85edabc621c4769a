/// <summary>
/// The plugins' ids; replace the placeholders with the game's own.
/// </summary>
public static class PluginsConfiguration
{
	public static string adMobAndroidInterstitialId = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
	public static string adMobIOSInterstitialId = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
	public static string flurryAndroidId = "YOUR_FLURRY_ANDROID_API_KEY";
}
