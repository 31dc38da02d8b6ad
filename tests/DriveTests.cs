/*
 * Drives the game through the shared Play harness. Each test walks from the menu into a drive with
 * Do commands, then polls game state with WaitUntil, steers with SteerTo, and checks both the
 * engine objects (Car, Game, Spawned) and the text that "show" prints. Each test gets a fresh
 * launch with seed 7, so the timings and positions asserted below are expected to repeat from run
 * to run. Within a test the navigation commands must come first, because the assertions read
 * objects of the drive scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 to 11 and the rules they rest on: the drive, traffic, coins, trophies, crashes and pause.</summary>
public class DriveTests : Play
{
	/// <summary>
	/// Each "tap" command names the handler it runs, so a Down form holds the pedal until the
	/// matching Up form is run.
	/// </summary>
	const string Accelerate = "tap MainGameManager.AcceleratorPedalDown";
	const string Release = "tap MainGameManager.AcceleratorPedalUp";
	const string Pause = "tap MainGameManager.OnClickPauseButton";
	const string Resume = "tap MainGameManager.OnClickResumeButton";

	/// <summary>
	/// Waits up to 30 s, in 0.5 s steps, for the first traffic vehicle. It then lines the car up
	/// with that vehicle's x and holds the accelerator, polling in 0.017 s steps until the game is
	/// over. It fails the test if no crash comes within 30 s, and it needs a drive already running,
	/// since Spawned reads Game.SpawnedParent.
	/// </summary>
	void CrashIntoTheNextVehicle ()
	{
		WaitUntil (() => Spawned ().Any (), 30, 0.5f);
		SteerTo (Spawned () [0].transform.position.x);
		Do (Accelerate);
		WaitUntil (() => Game.IsGameOver, 30, 0.017f);
	}

	[Fact]
	public void TheCarSpeedsUpSteersHootsAndShowsSpeedDistanceAndScore ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		// A new one-way drive starts at speed 15 with engine pitch 1.15, before any pedal is
		// pressed.
		Assert.Equal ((15, 1.15f), (Car.CarVelocity, Car.CarDriveAudioSource.pitch));
		// About 10.5 s of acceleration brings the speed to 104–106, short of the 110 cap, and the
		// distance to 0.4–0.6 km; by then the high-speed label is up and the pitch has reached 2.
		var fast = Do (Accelerate, "wait 10.5", "show");
		Assert.InRange (Car.CarVelocity, 104, 106);
		Assert.Contains ("SpeedText: " + Car.CarVelocity + "KMH", fast);
		Assert.Matches (@"DistanceText: 0\.[4-6]\d KM", fast);
		Assert.Matches (@"ScoreText: [1-9]", fast);
		Assert.Contains ("HighSpeedLable: HIGH SPEED", fast);
		Assert.Equal (2, Car.CarDriveAudioSource.pitch);
		// The first tyre of the first player car must turn between one 0.017 s wait and the next.
		var wheel = Car.PlayerCars [0].GetComponent<WheelRotation> ().Tyers [0];
		float turned = wheel.localEulerAngles.x;
		Do ("wait 0.017");
		Assert.NotEqual (turned, wheel.localEulerAngles.x);
		// A 0.6 tilt held for only 0.05 s must move the lane position to between 1.5 and 2.5, play
		// CarDrift and show the skid object.
		var skid = Do ("tilt 0.6", "wait 0.05", "tilt 0", "show");
		Assert.InRange (Car.PositionClamp.x, 1.5f, 2.5f);
		Assert.Contains ("CarDrift", skid);
		Assert.True (Car.PickupSkid.activeSelf);
		// Holding the horn plays CarHorn and turns PickupLights on; releasing it stops the sound.
		var horn = Do ("tap MainGameManager.HornButtonDown", "show", "show PickupLights");
		Assert.Contains ("CarHorn", horn);
		Assert.Contains ("PickupLights active", horn);
		Assert.DoesNotContain ("CarHorn", Do ("tap MainGameManager.HornButtonUp", "show"));
	}

	[Fact]
	public void SpeedStaysBetween15And110WhateverThePedals ()
	{
		Do (Menu, ToCarSelection, ToOneWay, Accelerate);
		// Polling every 0.017 s catches the step that reaches exactly 100; the label is checked
		// one step later.
		WaitUntil (() => Car.CarVelocity == 100, 12, 0.017f);
		Do ("wait 0.017");
		Assert.True (Car.HighSpeedLable.activeSelf);
		Do ("wait 2");
		// Two more seconds of pedal leave the speed at the 110 cap.
		Assert.Equal (110, Car.CarVelocity);
		// With the pedal released, 1.3 s of coasting only takes the speed from 110 to 108.
		Do (Release, "wait 1.3");
		Assert.Equal (108, Car.CarVelocity);
		// One brake tap takes 10 off at once, 108 to 98; that is below 100, so the high-speed
		// label is gone a step later.
		Do ("tap MainGameManager.BreakPedalDown");
		Assert.Equal (98, Car.CarVelocity);
		Do ("wait 0.017");
		Assert.False (Car.HighSpeedLable.activeSelf);
		// 0.2 s of braking and 2 s of coasting bring the speed down to the 15 floor and no lower.
		Do ("wait 0.2", "tap MainGameManager.BreakPedalUp", "wait 2");
		Assert.Equal (15, Car.CarVelocity);
	}

	[Fact]
	public void TheRoadEdgeHoldsTheCarSlowsItBy3AndPlaysTheRoadSideSound ()
	{
		// Three seconds of pedal give the car speed to lose; a full left tilt then pushes it to
		// the -5 edge.
		Do (Menu, ToCarSelection, ToOneWay, Accelerate, "wait 3", Release, "tilt -1");
		WaitUntil (() => Car.PositionClamp.x == -5, 1, 0.017f);
		// Records the speed lost in each of 30 steps of 0.017 s at the edge. A drop of exactly 3
		// must occur, and every drop must be 0, 1, 3 or 4.
		var drops = Enumerable.Range (0, 30).Select (_ => {
			int speed = Car.CarVelocity;
			Do ("wait 0.017");
			return speed - Car.CarVelocity;
		}).ToList ();
		Assert.Contains (3, drops);
		Assert.All (drops, d => Assert.Contains (d, new[] { 0, 1, 3, 4 }));
		var edge = Do ("show");
		Assert.Equal (-5, Car.PositionClamp.x);
		Assert.Contains ("RoadSide", edge);
		// Tilting back off the edge for 0.1 s must stop the RoadSide sound.
		Assert.DoesNotContain ("RoadSide", Do ("tilt 1", "wait 0.1", "show"));
	}

	[Fact]
	public void RoadModulesAndTrafficComeAheadAndFarVehiclesGo ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		var kinds = new System.Collections.Generic.HashSet<bool> ();
		// Checks each vehicle and coin set in its first 0.02 s of life. Vehicles appear 79.5 to
		// 150 ahead of the car, coin sets 147.7 to 147.8 ahead, and each sits at x ±1.25 or ±3.75.
		// The wait ends once both kinds have been seen.
		WaitUntil (() => {
			foreach (var v in Spawned ().Concat (Spawned (true)).Where (v => v.LifeTime < 0.02f)) {
				Assert.InRange (v.transform.position.z - CarZ, v.IsCoin ? 147.7f : 79.5f, v.IsCoin ? 147.8f : 150);
				Assert.Contains (v.transform.position.x, new[] { 1.25f, 3.75f, -1.25f, -3.75f });
				kinds.Add (v.IsCoin);
			}
			return kinds.Count == 2;
		}, 40, 0.017f);
		// After 30 s every spawned object must lie within 165 of the car on either side, and a
		// road module must stand at z 500.
		Do ("wait 30");
		Assert.All (Game.SpawnedParent.transform.Cast<Transform> (), t => Assert.InRange (t.position.z - CarZ, -165, 165));
		Assert.Contains ("Road(Clone) active (0.00, 0.00, 500.00)", Do ("show Road(Clone)"));
	}

	[Fact]
	public void OnlyTheTwoNewestRoadModulesAreKept ()
	{
		Do (Menu, ToCarSelection, ToOneWay, Accelerate);
		// Once the car passes z 760, the block list holds only the modules at 1000 and 1500, and
		// exactly two Road(Clone) objects remain.
		WaitUntil (() => CarZ > 760, 30, 0.5f);
		Assert.Equal (new[] { 1000f, 1500f }, Game.BlockList.Select (b => b.transform.position.z));
		Assert.Equal (2, Engine.Objects.Count (o => o.name == "Road(Clone)"));
	}

	[Fact]
	public void OverlappingVehiclesFallInLineAndANewcomerOnTopOfAnotherGoes ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		var speeds = new System.Collections.Generic.Dictionary<VehicleManager, float> ();
		// Over 1800 steps of 0.1 s (180 s), records each vehicle's speed when it is first seen.
		for (int step = 0; step < 1800; step++) {
			foreach (var v in Spawned ().Where (v => !speeds.ContainsKey (v)))
				speeds [v] = v.MovementSpeed;
			Do ("wait 0.1");
		}
		// At least one vehicle must later move at a different speed that is still above 0.
		Assert.Contains (speeds, p => p.Key.MovementSpeed != p.Value && p.Key.MovementSpeed > 0);
		// At least one must be destroyed, which Unity's bool conversion reports as false. It must
		// also have been under 2 s old and no more than 150 from the player.
		Assert.Contains (speeds, p => !p.Key && p.Key.LifeTime < 2 && p.Key.DistanceFromPlayer <= 150);
	}

	[Fact]
	public void InTwoWayTheLeftLanesComeTowardsThePlayerWithTheTwoWayShadow ()
	{
		Do (Menu, ToCarSelection, "tap CarSelectionManager.LoadTwoWay", "wait 0.2");
		// Waits for traffic on both sides of x 0. Left-side vehicles must face 180 degrees and
		// right-side ones 0, and every vehicle must show the two-way shadow rather than the
		// one-way one.
		WaitUntil (() => Spawned ().Any (v => v.transform.position.x < 0) && Spawned ().Any (v => v.transform.position.x > 0), 40, 1);
		Assert.All (Spawned (), v => Assert.Equal ((v.transform.position.x < 0 ? 180 : 0, true, false),
			(v.transform.localEulerAngles.y, v.Shadow2Way.activeSelf, v.Shadow1Way.activeSelf)));
		// An oncoming vehicle's z must fall over 0.1 s, so it moves towards the player.
		var oncoming = Spawned ().First (v => v.transform.position.x < 0).transform;
		float z = oncoming.position.z;
		Do ("wait 0.1");
		Assert.True (oncoming.position.z < z);
	}

	[Fact]
	public void CoinsDrivenThroughAreCountedSavedAndThereOnTheNextRun ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		WaitUntil (() => Spawned (true).Any (), 60, 1);
		var coins = Spawned (true) [0].transform;
		// Steers into the first coin set only once it is within 8 ahead, then waits until the car
		// is 20 past it.
		WaitUntil (() => coins.position.z - CarZ < 8, 20);
		SteerTo (coins.position.x);
		WaitUntil (() => CarZ > coins.position.z + 20, 5);
		// Between 1 and 5 coins must be counted, and the set's last child must be hidden.
		Assert.InRange (Game.Coins, 1, 5);
		Assert.False (coins.Cast<Transform> ().Last ().gameObject.activeSelf);
		Assert.Contains ("CoinText: " + Game.Coins, Do ("show"));
		int saved = Game.Coins;
		// Launch resets the statics but keeps the Prefs file, so the coin count shown in the next
		// drive must come from the saved prefs.
		Launch ();
		Assert.Contains ("CoinText: " + saved, Do (Menu, ToCarSelection, ToOneWay, "show"));
	}

	[Fact]
	public void AGreenLightDrivenThroughGivesASavedTrophyFireworksAndTheNextLight30sLater ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		// Without the pedal, the first trophy must come within 50 s; it is shown, saved under
		// TROPHY_KEY and spawns a fireworks particle.
		WaitUntil (() => Game.TrophyCounter == 1, 50);
		var show = Do ("show");
		Assert.Contains ("TrophyLable: 1", show);
		Assert.Contains ("Fireworks", show);
		Assert.True (GameObject.Find ("FireworksParticle(Clone)"));
		Assert.Contains ("TROPHY_KEY=1", File.ReadAllText (Prefs));
		// No green light exists 29.8 s later and one does 0.3 s after that, which puts the next
		// light about 30 s after the trophy.
		Do ("wait 29.8");
		Assert.False (GameObject.Find ("GreenLight"));
		Do ("wait 0.3");
		Assert.True (GameObject.Find ("GreenLight"));
	}

	[Fact]
	public void HittingAVehiclesBodyExplodesStopsTheCarAndShowsGameOverWithTheTotals ()
	{
		Do (Menu, ToCarSelection, ToOneWay);
		CrashIntoTheNextVehicle ();
		Assert.Equal (0, Car.CarVelocity);
		Assert.True (GameObject.Find ("ExplosionParticle(Clone)"));
		// After a crash, neither the back key nor going to the background may open the pause
		// screen.
		Assert.DoesNotContain ("PauseScreen", Do ("back", "background", "show"));
		// Game over must appear between 2.43 and 2.53 s after the crash, with the banner at the
		// bottom and totals equal to the live score, distance and coins.
		Assert.DoesNotContain ("GameOverScreen", Do ("wait 2.43", "show"));
		var over = Do ("wait 0.1", "show");
		Assert.Contains ("shown at BOTTOM_CENTER", over);
		Assert.Contains ("TotalScoreText: " + Game.Score, over);
		Assert.Contains ("TotalDistanceText: " + Game.DistanceText.text, over);
		Assert.Contains ("TotalCoinsText: " + Game.Coins, over);
		// With no coins no revive screen is offered, and back then returns to car selection.
		Assert.DoesNotContain ("LifeScreen", over);
		Assert.Contains ("scene: CarSelection", Do ("back", "wait 0.2", "show"));
	}

	[Fact]
	public void With250CoinsARevivePaysClearsTheTrafficCountsDownAndDrivesOnAt15InTheChosenColour ()
	{
		// Seeds 500 coins so one revive costing 250 can be paid; colour button 3 is the one later
		// seen as yellow.
		File.WriteAllText (Prefs, "COIN_KEY=500");
		Do (Menu, ToCarSelection, "tap CarSelectionManager.OnclickColorChangeButton 3", ToOneWay, Accelerate, "wait 2", Pause, Resume, "wait 3.1");
		WaitUntil (() => Spawned (true).Any (), 30);
		CrashIntoTheNextVehicle ();
		var life = Do ("wait 2.6", "show");
		Assert.Contains ("LifeScreen", life);
		Assert.DoesNotContain ("GameOverScreen", life);
		// Reviving takes 250 of the 500 coins both in memory and in prefs, and leaves only coin
		// sets under the spawned parent.
		Do (Release, "tap MainGameManager.ResumeDriveSession");
		Assert.Equal (250, Game.Coins);
		Assert.Contains ("COIN_KEY=250", File.ReadAllText (Prefs));
		Assert.NotEmpty (Spawned (true));
		Assert.All (Game.SpawnedParent.transform.Cast<Transform> (), t => Assert.StartsWith ("CoinSet", t.name));
		// The countdown shows 3, 2, 1 and GO! a second apart and then closes, leaving the car at
		// 15 in yellow.
		Assert.Contains ("CounterText: 3", Do ("wait 1.1", "show"));
		Assert.Contains ("CounterText: 2", Do ("wait 1", "show"));
		Assert.Contains ("CounterText: 1", Do ("wait 1", "show"));
		Assert.Contains ("CounterText: GO!", Do ("wait 1", "show"));
		var driving = Do ("wait 1", "show", "show CarParent");
		Assert.DoesNotContain ("CounterScreen", driving);
		Assert.Matches ("Pickup active .* colour yellow", driving);
		Assert.Equal (15, Car.CarVelocity);
		// A second crash offers the revive screen again, and ending the session instead leads to
		// game over.
		CrashIntoTheNextVehicle ();
		Assert.Contains ("LifeScreen", Do ("wait 2.6", "show"));
		var over = Do ("tap MainGameManager.EndDriveSession", "wait 1.1", "show");
		Assert.Contains ("GameOverScreen", over);
		Assert.DoesNotContain ("LifeScreen", over);
	}

	[Fact]
	public void AQuickReviveAfterASlowCrashStartsTheTrafficAfresh ()
	{
		// At 15 km/h a round of traffic comes every 13 s; the one at 31 s opens with an oncoming truck.
		File.WriteAllText (Prefs, "COIN_KEY=500");
		// Two-way at base speed for 31 s reaches the round described above.
		Do (Menu, ToCarSelection, "tap CarSelectionManager.LoadTwoWay", "wait 31");
		// Left-lane vehicles younger than 1 s are the ones just spawned, and steering into one
		// causes the slow crash.
		System.Func<VehicleManager, bool> oncoming = v => v.transform.position.x < 0 && v.LifeTime < 1;
		WaitUntil (() => Spawned ().Any (oncoming), 1, 0.017f);
		SteerTo (Spawned ().First (oncoming).transform.position.x);
		WaitUntil (() => Game.IsGameOver, 6, 0.017f);
		// After the revive, every object present 4.9 s later must already have been present, so no
		// new traffic spawns in that time.
		Do ("wait 2.6", "tap MainGameManager.ResumeDriveSession");
		WaitUntil (() => !Game.IsGameOver, 6, 0.017f);
		var kept = Game.SpawnedParent.transform.Cast<Transform> ().ToList ();
		Do ("wait 4.9");
		Assert.All (Game.SpawnedParent.transform.Cast<Transform> (), t => Assert.Contains (t, kept));
	}

	[Fact]
	public void AVehicleThatRunsIntoTheCarFromBehindOnlyStopsAndGoes ()
	{
		// Waits 3 s, then accelerates past a vehicle moving at 20 or more. Once 8 ahead of it, the
		// car brakes for 0.2 s and moves into its lane so that the vehicle catches up from behind.
		Do (Menu, ToCarSelection, ToOneWay, "wait 3", Accelerate);
		WaitUntil (() => Spawned ().Any (v => v.MovementSpeed >= 20), 30);
		var vehicle = Spawned ().First (v => v.MovementSpeed >= 20);
		WaitUntil (() => CarZ > vehicle.transform.position.z + 8, 30);
		Do (Release, "tap MainGameManager.BreakPedalDown", "wait 0.2", "tap MainGameManager.BreakPedalUp");
		SteerTo (vehicle.transform.position.x);
		// The vehicle must stop without ending the game, and 1.2 s later it has been destroyed,
		// still without a game over.
		WaitUntil (() => vehicle.MovementSpeed == 0, 10, 0.017f);
		Assert.False (Game.IsGameOver);
		Do ("wait 1.2");
		Assert.False (vehicle);
		Assert.False (Game.IsGameOver);
	}

	[Fact]
	public void PauseFreezesTheDriveAndResumeCountsDownToTheSameSpeedAndLane ()
	{
		Do (Menu, ToCarSelection, ToOneWay, Accelerate, "wait 2", Release);
		SteerTo (2.5f);
		// Speed, lane, z and score are captured before pausing. Five seconds of pause must not
		// change z or score, and after the countdown the speed and lane must equal the captured
		// ones.
		var (speed, lane, z, score) = (Car.CarVelocity, Car.PositionClamp.x, CarZ, Game.Score);
		Assert.Contains ("PauseScreen", Do (Pause, "wait 5", "show"));
		Assert.Equal ((z, score), (CarZ, Game.Score));
		Do (Resume);
		WaitUntil (() => !Game.CounterScreen.activeSelf, 5, 0.017f);
		Assert.Equal ((speed, lane), (Car.CarVelocity, Car.PositionClamp.x));
	}

	[Fact]
	public void GoingToTheBackgroundPausesAndThePauseButtonsLeaveTheDrive ()
	{
		// Going to the background opens the pause screen. Reload restarts MainGame with time scale
		// 1 and score 0, and the home and car-selection buttons leave the drive with time scale
		// back at 1.
		Assert.Contains ("PauseScreen", Do (Menu, ToCarSelection, ToOneWay, "wait 2", "background", "show"));
		var reloaded = Do ("tap MainGameManager.OnClickReloadButton", "wait 0.2", "show");
		Assert.Contains ("scene: MainGame", reloaded);
		Assert.DoesNotContain ("PauseScreen", reloaded);
		Assert.Equal ((1, 0), (Time.timeScale, Game.Score));
		Assert.Contains ("scene: MainMenu", Do (Pause, "tap MainGameManager.OnClickHomeButton", "wait 0.2", "show"));
		Assert.Contains ("scene: CarSelection", Do (ToCarSelection, ToOneWay, Pause, "tap MainGameManager.GoToCarSelectionScreen", "wait 0.2", "show"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void TheCountdownHoldsTheCarCounts321GoIgnoresTheBackKeyAndResetsTo3 ()
	{
		// Pause then resume starts the countdown. Back during it must not pause, and the car's z
		// must not change until GO!.
		Do (Menu, ToCarSelection, ToOneWay, "wait 1", Pause, Resume);
		float z = CarZ;
		var counting = Do ("back", "show");
		Assert.Contains ("CounterText: 3", counting);
		Assert.DoesNotContain ("PauseScreen", counting);
		Assert.Contains ("CounterText: 2", Do ("wait 1", "show"));
		Assert.Contains ("CounterText: 1", Do ("wait 1", "show"));
		Assert.Contains ("CounterText: GO!", Do ("wait 1", "show"));
		Assert.Equal (z, CarZ);
		// A second after GO! the counter screen is hidden with its text back at 3, and the car is
		// moving again.
		Assert.Matches ("CounterScreen inactive .*\n.*: 3", Do ("wait 1", "show CounterScreen"));
		Assert.True (CarZ > z);
	}

	[Fact]
	public void AfterPauseAndResumeTheScoreKeepsItsUsualRate ()
	{
		// Waiting 3.5 s after resume clears the countdown; 26 s more must then add exactly 4 to
		// the score.
		Do (Menu, ToCarSelection, ToOneWay, "wait 6", Pause, Resume, "wait 3.5");
		int score = Game.Score;
		Do ("wait 26");
		Assert.Equal (4, Game.Score - score);
	}
}
