/*
 * Walks the scenes before the drive through the Play harness: splash, main menu, settings, the
 * back key's dialogs, car selection and ad calls. The tests check scene names, visible screens and
 * the lines each tapped handler prints. The splash hands over to the menu between 0.45 and 0.55 s,
 * within the 0.6 s of the shared Menu step.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 5 and 12: the splash, the menu, settings, the back key, car selection and ads.</summary>
public class MenuTests : Play
{
	[Fact]
	public void SplashOpensTheMenuAndTheMusicColoursAndAdsLiveOn ()
	{
		// After the splash and menu, a drive must play BGSound, and the colour and ad singletons
		// must still exist in the new scene.
		Assert.Contains ("scene: SplashScreen", Do ("wait 0.45", "show"));
		Assert.Contains ("scene: MainMenu", Do ("wait 0.1", "show"));
		var drive = Do (ToCarSelection, ToOneWay, "show");
		Assert.Contains ("scene: MainGame", drive);
		Assert.Contains ("BGSound", drive);
		Assert.True (CarColors.Instance && PhotonAdManager.Instance);
	}

	[Fact]
	public void TheMenuCarsLoopAndPlayOpensCarSelectionThroughTheLoadingScreen ()
	{
		// After 36 s in the menu the parade's parent is at x 48–49, and the shown car has moved
		// from Pickup to Sedan.
		var cars = Do (Menu, "wait 36", "show VehicleParent");
		Assert.Matches (@"VehicleParent active \(4[89]\.\d\d", cars);
		Assert.Contains ("Pickup inactive", cars);
		Assert.Contains ("Sedan active", cars);
		// Play passes through LoadingScreen and must reach CarSelection within 0.12 s.
		Assert.Contains ("scene: LoadingScreen", Do ("tap MainMenuManager.OnClickPlayButton", "show"));
		Assert.Contains ("scene: CarSelection", Do ("wait 0.12", "show"));
	}

	[Fact]
	public void SettingsTurnTheSoundOffAndOnAndOpenTheStoreAndTheShareSheet ()
	{
		// The button text names the next action, so with the sound off it reads SOUND ON and the
		// volume is 0.
		var off = Do (Menu, "tap MainMenuManager.OnClickSettingButton", "tap MainMenuManager.ChangeTheSound", "show");
		Assert.Contains ("SoundButtonText: SOUND ON", off);
		Assert.Contains ("volume 0", off);
		var on = Do ("tap MainMenuManager.ChangeTheSound", "show");
		Assert.Contains ("SoundButtonText: SOUND OFF", on);
		Assert.Contains ("volume 1", on);
		// Rate and more-games open the Android links from SharedData, and share sends the rate
		// link as plain text.
		Assert.Contains ("OpenURL: " + SharedData.AndroidRateLink, Do ("tap MainMenuManager.RateTheGame"));
		Assert.Contains ("OpenURL: " + SharedData.AndroidMoreLink, Do ("tap MainMenuManager.OpenMoreGame"));
		Assert.Contains ("share: " + SharedData.AndroidRateLink + " as text/plain", Do ("tap MainMenuManager.ShareTheGame"));
		var menu = Do ("tap MainMenuManager.OnClickBackButton", "show");
		Assert.Contains ("MainScreen", menu);
		Assert.DoesNotContain ("SettingScreen", menu);
	}

	[Fact]
	public void BackKeyInTheMenuOpensAndClosesTheExitDialogLeavesSettingsAndQuits ()
	{
		// Back toggles the exit dialog and leaves settings for the main screen; No closes the
		// dialog, while Yes quits the engine.
		Assert.Contains ("ExitScreen", Do (Menu, "back", "show"));
		Assert.DoesNotContain ("ExitScreen", Do ("back", "show"));
		var menu = Do ("tap MainMenuManager.OnClickSettingButton", "back", "show");
		Assert.Contains ("MainScreen", menu);
		Assert.DoesNotContain ("SettingScreen", menu);
		Assert.DoesNotContain ("ExitScreen", Do ("back", "tap BackButtonManager.OnClickExitNOButton", "show"));
		Assert.Contains ("Application.Quit", Do ("back", "tap BackButtonManager.OnClickExitYesButton"));
		Assert.True (Engine.HasQuit);
	}

	[Fact]
	public void BackKeyInCarSelectionAndTheDriveFollowsTheScene ()
	{
		// In car selection, back goes from mode selection to the car picker and then to the menu.
		// In a drive it pauses, and a second back resumes into the countdown.
		Assert.Contains ("CarPickerScreen", Do (Menu, ToCarSelection, "tap CarSelectionManager.GoToModeSelectionScreen", "back", "show"));
		Assert.Contains ("scene: MainMenu", Do ("back", "wait 0.2", "show"));
		Assert.Contains ("PauseScreen", Do (ToCarSelection, ToOneWay, "back", "show"));
		var resumed = Do ("back", "show");
		Assert.DoesNotContain ("PauseScreen", resumed);
		Assert.Contains ("CounterScreen", resumed);
	}

	[Fact]
	public void CarSelectionWrapsPaintsTurnsThePreviewAndOpensTwoWay ()
	{
		// Previous from car 0 gives 1 and next from 1 gives 0, so the selection wraps at both
		// ends.
		Do (Menu, ToCarSelection, "tap CarSelectionManager.ShowPreCar");
		Assert.Equal (1, CarColors.Instance.SelectedCar);
		Do ("tap CarSelectionManager.ShowNextCar");
		Assert.Equal (0, CarColors.Instance.SelectedCar);
		var painted = Do ("tap CarSelectionManager.ShowNextCar", "tap CarSelectionManager.OnclickColorChangeButton 2", "show CanOnlyVerticles");
		Assert.Contains ("Pickup inactive (0.00, 0.00, 0.00) colour white", painted);
		Assert.Contains ("Car active (0.00, 0.00, 0.00) colour blue", painted);
		Assert.Equal ((1, 2), (CarColors.Instance.SelectedCar, CarColors.Instance.SelectedCarColor));
		// Dragging 60 sideways turns the holder to 355 on y. Dragging up tilts the platform to 10,
		// and a long drag down stops at 340, so the tilt stays between -20 and 10.
		Assert.Contains ("CanOnlyVerticles active (0.00, 0.00, 0.00) turned (0.00, 355.00, 0.00)", Do ("drag 60 0", "show Platform"));
		Assert.Contains ("Platform active (0.00, 0.00, 0.00) turned (10.00, 0.00, 0.00)", Do ("drag 0 300", "show Platform"));
		Assert.Contains ("Platform active (0.00, 0.00, 0.00) turned (340.00, 0.00, 0.00)", Do ("drag 0 -900", "show Platform"));
		Assert.Contains ("ModeSelectionScreen", Do ("tap CarSelectionManager.GoToModeSelectionScreen", "show"));
		// Two-way loads MainGame with the chosen blue car and sets GAME_MODE to TwoWay.
		Assert.Matches (@"Car active \(0.00, 0.00, -\d+.\d\d\) colour blue", Do ("tap CarSelectionManager.LoadTwoWay", "wait 0.2", "show CarParent"));
		Assert.Equal (("MainGame", "TwoWay"), (Engine.ActiveScene, SharedData.GAME_MODE));
	}

	[Fact]
	public void BannersFollowTheScenesAndInterstitialsAndVideosLoadAgainOnceClosed ()
	{
		// The menu shows the top banner, and the test buttons move it and show an interstitial.
		// Entering car selection moves the banner to the bottom, shows an interstitial and loads
		// the next one; a closed rewarded video loads again.
		Assert.Contains ("banner defaultBanner shown at TOP_CENTER", Do (Menu));
		Assert.Contains ("shown at BOTTOM_CENTER", Do ("tap AdmanagerTest.ShowBannerBottom"));
		Assert.Contains ("ads: interstitial shown", Do ("tap AdmanagerTest.ShowInterstitial"));
		Assert.Contains ("shown at TOP_CENTER", Do ("tap AdmanagerTest.ShowBannerTop"));
		var selection = Do (ToCarSelection);
		Assert.Matches ("shown at BOTTOM_CENTER(.|\n)*interstitial shown(.|\n)*Interstitial Loaded True", selection);
		Assert.Matches ("rewarded video shown(.|\n)*onRewardedVideoEvent Loaded True", Do ("tap PhotonAdManager.ShowVideoAd"));
		Assert.Contains ("shown at BOTTOM_CENTER", Do (ToOneWay));
	}
}
