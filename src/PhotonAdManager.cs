/*
 * Wraps the Admob plugin as a singleton that persists across scenes. Awake publishes Instance, and
 * Start waits 0.1 s before setup. Setup initialises the plugin with the banner and interstitial
 * IDs, attaches event handlers, and requests a banner, an interstitial and a rewarded video. Show
 * methods check the plugin's readiness before displaying. The event handlers reload an
 * interstitial or video after it closes, or after a load failure whose message names none of three
 * listed errors.
 */
using UnityEngine;

public class PhotonAdManager : MonoBehaviour
{

	/// <summary>
	/// Static and set only in InitPhotonAdmanager, so ShowInsterstitial and the load methods need
	/// that call to have run first.
	/// </summary>
	public static admob.Admob ad;

	/// <summary>
	/// Mirrors readiness reported by the load events; the show methods query the plugin directly
	/// instead.
	/// </summary>
	bool IsInterstisialsAdReady;
	bool IsVideoAdReady;

	public static PhotonAdManager Instance;

	private void Awake()
    {
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad(gameObject);

		Invoke("InitPhotonAdmanager", 0.1f);
	}

	public void InitPhotonAdmanager()
	{

		ad = admob.Admob.Instance();
		ad.bannerEventHandler += onBannerEvent;
		ad.interstitialEventHandler += onInterstitialEvent;

		ad.rewardedVideoEventHandler += onRewardedVideoEvent;

		//android
		ad.initAdmob(SharedData.AndroidBannerID, SharedData.AndroidInterstitialID);
		ad.setGender(admob.AdmobGender.MALE);
		string[] keywords = { "game", "crash", "male game" };
		ad.setKeywords(keywords);


		ShowBanner();
		LoadInsterstitial();

		LoadVideoAd();
	}

	public void ShowBanner()
    {
		// Any position other than BOTTOM_CENTER shows the banner at the top.
		if (SharedData.BannerPosition == SharedData.BOTTOM_CENTER)
		{
			admob.Admob.Instance().showBannerRelative(admob.AdSize.SmartBanner, admob.AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
		}
		else
		{
			admob.Admob.Instance().showBannerRelative(admob.AdSize.SmartBanner, admob.AdPosition.TOP_CENTER, 0, "defaultBanner");
		}
    }


	public void HideBanner()
    {
		// Uses the same "defaultBanner" name as ShowBanner, so it removes that banner.
		admob.Admob.Instance().removeBanner("defaultBanner");
	}

	public void LoadInsterstitial()
	{
		Debug.Log("#### Interstitial Load Requested ");
		ad.loadInterstitial();
	}

	public void ShowInsterstitial()
	{
		if (ad.isInterstitialReady())
		{
			ad.showInterstitial();
		}
	}

	public void LoadVideoAd()
	{
		Debug.Log("#### RewardedVideo Load Requested ");
		ad.loadRewardedVideo(SharedData.AndroidVideoID);//android

	}




	public void ShowVideoAd()
	{
		Debug.Log("#### ShowVideoAd : " + ad.isRewardedVideoReady());

		if (ad.isRewardedVideoReady())
		{
			ad.showRewardedVideo();
		}
		else
		{
			print("####IsVideoAdReady : " + IsVideoAdReady);
	
		}
	}

	void onRewardedVideoEvent(string eventName, string msg)
	{
		Debug.Log("handler onRewardedVideoEvent---" + eventName + "   " + msg);

		if (eventName == admob.AdmobEvent.onAdLoaded)
		{
			Debug.Log("#### onRewardedVideoEvent Loaded " + ad.isRewardedVideoReady());

			IsVideoAdReady = ad.isRewardedVideoReady();
		}
		else if (eventName == admob.AdmobEvent.onAdFailedToLoad)
		{
			IsVideoAdReady = false;
			Debug.Log("#### onRewardedVideoEvent onAdFailedToLoad  " + msg);
			// Retries at once unless the message names one of the three listed errors, so those
			// failures leave no video loading until LoadVideoAd is called again.
			if (!msg.Contains("No ad to show") && !msg.Contains("ERROR_CODE_NO_FILL") && !msg.Contains("ERROR_CODE_INTERNAL_ERROR"))
				LoadVideoAd();

		}
		else if (eventName == admob.AdmobEvent.onAdClosed)
		{
			Debug.Log("#### onRewardedVideoEvent onAdClosed " + msg);
			IsVideoAdReady = false;
			// Request the next video straight away so one is ready for the next ShowVideoAd.
			LoadVideoAd();
		}
	}

	void onInterstitialEvent(string eventName, string msg)
	{
		if (eventName == admob.AdmobEvent.onAdLoaded)
		{
			Debug.Log("#### Interstitial Loaded " + ad.isInterstitialReady());

			IsInterstisialsAdReady = ad.isInterstitialReady();
		}
		else if (eventName == admob.AdmobEvent.onAdLeftApplication)
		{
			Debug.Log("#### Interstitial onAdOpened " + msg);

		}
		else if (eventName == admob.AdmobEvent.onAdFailedToLoad)
		{
			Debug.Log("#### Interstitial onAdFailedToLoad  " + msg);
			if (!msg.Contains("No ad to show") && !msg.Contains("ERROR_CODE_NO_FILL") && !msg.Contains("ERROR_CODE_INTERNAL_ERROR"))
				ad.loadInterstitial();
		}
		else if (eventName == admob.AdmobEvent.onAdClosed)
		{
			Debug.Log("#### Interstitial onAdClosed " + msg);
			IsInterstisialsAdReady = false;
			// Reload right after closing so the next ShowInsterstitial can find one ready.
			ad.loadInterstitial();
		}

	}

	void onBannerEvent(string eventName, string msg)
	{
		if (eventName == admob.AdmobEvent.onAdLoaded)
		{
			Debug.Log("#### Banner Loaded " + msg);


		}
		else if (eventName == admob.AdmobEvent.onAdFailedToLoad)
		{
			Debug.Log("#### Banner onAdFailedToLoad " + msg);
		}
		else if (eventName == admob.AdmobEvent.onAdOpened)
		{
			Debug.Log("#### Banner onAdOpened " + msg);

		}
	}

}
