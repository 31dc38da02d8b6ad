// Stand-in for the ad plug-in (namespace admob): not the plug-in and no network. Every load succeeds at
// once and raises onAdLoaded through the handler given; showing an interstitial or a rewarded video
// prints it and raises onAdClosed, as when the player closes it; banners are printed with their place.
using System;

namespace admob
{
	public delegate void AdmobEventHandler (string eventName, string msg);

	public enum AdSize
	{
		SmartBanner
	}

	public enum AdPosition
	{
		TOP_CENTER,
		BOTTOM_CENTER
	}

	public enum AdmobGender
	{
		MALE
	}

	public static class AdmobEvent
	{
		public const string onAdLoaded = "onAdLoaded";
		public const string onAdFailedToLoad = "onAdFailedToLoad";
		public const string onAdOpened = "onAdOpened";
		public const string onAdClosed = "onAdClosed";
		public const string onAdLeftApplication = "onAdLeftApplication";
	}

	public class Admob
	{
		static Admob instance;
		bool interstitialReady, videoReady;

		public event AdmobEventHandler bannerEventHandler;
		public event AdmobEventHandler interstitialEventHandler;
		public event AdmobEventHandler rewardedVideoEventHandler;

		public static Admob Instance () => instance ??= new Admob ();

		public void initAdmob (string bannerID, string interstitialID) => Console.WriteLine ("ads: ready for banner " + bannerID + " and interstitial " + interstitialID);

		public void setGender (AdmobGender gender)
		{
		}

		public void setKeywords (string[] keywords)
		{
		}

		public void showBannerRelative (AdSize size, AdPosition position, int marginY, string instanceName)
		{
			Console.WriteLine ("ads: banner " + instanceName + " shown at " + position);
			bannerEventHandler?.Invoke (AdmobEvent.onAdLoaded, instanceName);
		}

		public void removeBanner (string instanceName) => Console.WriteLine ("ads: banner " + instanceName + " removed");

		public void loadInterstitial ()
		{
			interstitialReady = true;
			interstitialEventHandler?.Invoke (AdmobEvent.onAdLoaded, "");
		}

		public bool isInterstitialReady () => interstitialReady;

		public void showInterstitial ()
		{
			Console.WriteLine ("ads: interstitial shown");
			interstitialReady = false;
			interstitialEventHandler?.Invoke (AdmobEvent.onAdClosed, "");
		}

		public void loadRewardedVideo (string videoID)
		{
			videoReady = true;
			rewardedVideoEventHandler?.Invoke (AdmobEvent.onAdLoaded, videoID);
		}

		public bool isRewardedVideoReady () => videoReady;

		public void showRewardedVideo ()
		{
			Console.WriteLine ("ads: rewarded video shown");
			videoReady = false;
			rewardedVideoEventHandler?.Invoke (AdmobEvent.onAdClosed, "");
		}
	}
}
