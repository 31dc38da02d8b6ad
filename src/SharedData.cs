/*
 * Holds game-wide settings as static fields, so values set in one scene, such as the sound flag,
 * banner position and game mode, persist across scene loads. The component itself does nothing.
 */
using UnityEngine;

public class SharedData : MonoBehaviour
{
	public static string SCORE_KEY = "SCORE_KEY";
	public static string TROPHY_KEY = "TROPHY_KEY";
	public static string COIN_KEY = "COIN_KEY";

	public static bool IsSoundEnabled = true;


	public static string AndroidMoreLink = "https://play.google.com/store/apps/details?id=com.example.carracing3d";
	public static string AndroidRateLink = "https://play.google.com/store/apps/details?id=com.example.carracing3d";
	public static string iOSMoreLink = "https://itunes.apple.com/us/app/car-racing-3d/id0000000000?ls=1&mt=8";
	public static string iOSRateLink = "https://itunes.apple.com/us/app/car-racing-3d/id0000000000?ls=1&mt=8";

	/// <summary>
	/// Compared by string value against TOP_CENTER when the menu starts.
	/// </summary>
	public static string BannerPosition = "BOTTOM_CENTER";

	public static string BOTTOM_CENTER = "BOTTOM_CENTER";
	public static string TOP_CENTER = "TOP_CENTER";

	/// <summary>
	/// Other scripts compare this with "OneWay" and "TwoWay". Any other value takes the two-way
	/// shadow and explosion branches but gets no reversed lanes.
	/// </summary>
	public static string GAME_MODE = "OneWay";


	public static string AndroidBannerID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";

	public static string AndroidInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	public static string AndroidVideoID = "YOUR_ANDROID_VIDEO_AD_UNIT_ID";

	public static string iOSBannerID = "YOUR_IOS_BANNER_AD_UNIT_ID";

	public static string iOSInterstitialID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	public static string iOSVideoID = "YOUR_IOS_VIDEO_AD_UNIT_ID";

	void Start ()
	{

	}
}
