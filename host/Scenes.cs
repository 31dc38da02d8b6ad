/*
 * Builds, in code, the object trees of the game's five scenes and fills the public fields of the
 * game scripts with the objects, labels, sounds and materials they need. Register must run first.
 * It empties Paint, makes the two car materials and the named clips, then hands one build method
 * per scene to Engine, which calls it when that scene loads. Every object comes from Make, which
 * parents it, places it locally and sets its active flag. Label, Sound, Box and Car each add one
 * component or record on top of Make. Paint, the materials and the clips stay shared by all scenes
 * until Register runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the objects of each scene and wires the fields that the scripts read, as the engine does
	/// when it loads a scene (shared/SCENES.md). Scenes register in build order.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Matches Colours index for index, so ColourNames[i] names Colours[i]; ColourName relies
		/// on both arrays keeping the same order and length.
		/// </summary>
		public static readonly string[] ColourNames = { "white", "red", "blue", "yellow", "black" };
		/// <summary>
		/// All have alpha 1 through the constructor's default. This same array is handed to
		/// CarColors in the splash scene.
		/// </summary>
		static readonly Color[] Colours = { new Color (1, 1, 1), new Color (1, 0, 0), new Color (0, 0, 1), new Color (1, 1, 0), new Color (0, 0, 0) };
		/// <summary>
		/// Lane x positions, shared as one array by both vehicle templates and the coin set. They
		/// span -3.75 to 3.75, inside the player's -5 to 5 clamp set in MainGame.
		/// </summary>
		static readonly float[] Lanes = { 1.25f, 3.75f, -1.25f, -3.75f };

		/// <summary>Which material paints which car, for show.</summary>
		public static readonly Dictionary<GameObject, Material> Paint = new Dictionary<GameObject, Material> ();
		/// <summary>
		/// Index 0 paints the Pickup and index 1 the other car, in both CarSelection and MainGame.
		/// Both scenes receive this same array, so they share the two materials until Register
		/// makes new ones.
		/// </summary>
		static Material[] carMaterials;
		/// <summary>
		/// Clips carry only a name. MainGame wires them to the car's sources, and each SoundManager
		/// uses tap.
		/// </summary>
		static AudioClip music, tap, horn, normalCar, pickupCar, effect;

		public static void Register ()
		{
			// Emptied first so that Paint does not keep objects from an earlier session before the
			// new cars are recorded.
			Paint.Clear ();
			// Both materials start white (Colours[0]), so show reports the colour white for every
			// car until a script changes them.
			carMaterials = new[] { new Material { color = Colours [0] }, new Material { color = Colours [0] } };
			music = Clip ("Music"); tap = Clip ("Tap"); horn = Clip ("Horn"); normalCar = Clip ("NormalCar"); pickupCar = Clip ("PickupCar"); effect = Clip ("Effect");
			// Order of registration is the build index: SplashScreen is 0, which Session.Open
			// loads first, and MainGame is 4. LoadScene by name looks the name up in this same
			// list.
			Engine.AddScene ("SplashScreen", SplashScreen);
			Engine.AddScene ("MainMenu", MainMenu);
			Engine.AddScene ("LoadingScreen", Loading);
			Engine.AddScene ("CarSelection", CarSelection);
			Engine.AddScene ("MainGame", MainGame);
		}

		/// <summary>
		/// Finds the colour's index in Colours by field-wise struct equality and takes the name at
		/// that index: (1, 0, 0, 1) is at index 1 and gives red. A colour not in the table, such as
		/// any with alpha below 1, gives index -1, and the lookup throws IndexOutOfRangeException.
		/// </summary>
		public static string ColourName (Color c) => ColourNames [System.Array.IndexOf (Colours, c)];

		static void SplashScreen ()
		{
			// global:: is needed because, inside this class, SplashScreen names the build method,
			// not the script type.
			Make ("SplashScreen").AddComponent<global::SplashScreen> ();
			// Enabled and playing at once, so the music is listed as playing from the first show.
			// BGSoundManager sits on the same object.
			var bgSound = Sound ("BGSound", null, music, true, true);
			bgSound.gameObject.AddComponent<BGSoundManager> ();
			Make ("CarColors").AddComponent<CarColors> ().CarColorsArray = Colours;
			Make ("PhotonAdManager").AddComponent<PhotonAdManager> ();
		}

		static void MainMenu ()
		{
			var canvas = Make ("Canvas");
			var main = Make ("MainScreen", canvas);
			var settings = Make ("SettingScreen", canvas, active: false);
			var exit = Make ("ExitScreen", canvas, active: false);
			Label ("ExitText", exit, "EXIT THE GAME?");
			// A root placed 50 units along x and turned -90 degrees about y, so the vehicles under
			// it are reported as turned.
			var vehicleParent = Make ("VehicleParent", x: 50);
			vehicleParent.transform.localEulerAngles = new Vector3 (0, -90, 0);

			var menu = Make ("MainMenuManager").AddComponent<MainMenuManager> ();
			menu.MainScreen = main;
			menu.SettingScreen = settings;
			menu.VehicleParent = vehicleParent;
			// Only the Pickup starts active; the Sedan and Truck are built inactive under the same
			// parent.
			menu.AllVehicles = new[] { Make ("Pickup", vehicleParent), Make ("Sedan", vehicleParent, active: false), Make ("Truck", vehicleParent, active: false) };
			// Each scene that needs one builds its own SoundManager. Here its button label sits
			// under the settings screen and starts with empty text.
			SoundManager ().SoundButtonText = Label ("SoundButtonText", settings, "");
			var back = Make ("BackButtonManager").AddComponent<BackButtonManager> ();
			back.MainMenuScreen = main;
			back.SettingScreen = settings;
			back.ExitScreen = exit;
			Make ("AdmanagerTest").AddComponent<AdmanagerTest> ();
		}

		static void Loading ()
		{
			Make ("LoadingScreen").AddComponent<LoadingScreen> ();
			Label ("LoadingText", Make ("Canvas"), "LOADING...");
		}

		static void CarSelection ()
		{
			var canvas = Make ("Canvas");
			// Both screens start inactive, and the picker becomes the only entry of the selection
			// manager's screen array.
			var picker = Make ("CarPickerScreen", canvas, active: false);
			var mode = Make ("ModeSelectionScreen", canvas, active: false);
			var platform = Make ("Platform");
			var verticals = Make ("CanOnlyVerticles", platform);
			// The rotating target is the child that holds the cars, not the platform itself.
			platform.AddComponent<MouseRotate> ().CanOnlyVerticles = verticals.transform;

			var selection = Make ("CarSelectionManager").AddComponent<CarSelectionManager> ();
			selection.CarsMaterial = carMaterials;
			// Car indexes into carMaterials, so the Pickup gets material 0 and Car gets material
			// 1, the same pairing MainGame uses.
			selection.Cars = new[] { Car ("Pickup", verticals, 0), Car ("Car", verticals, 1) };
			selection.CarSelectionScreens = new[] { picker };
			selection.ModeSelectionScreen = mode;
			SoundManager ();
			Make ("BackButtonManager").AddComponent<BackButtonManager> ().CarSelectionManagerInstance = selection;
		}

		static void MainGame ()
		{
			var canvas = Make ("Canvas");
			var score = Label ("ScoreText", canvas, "0");
			var speed = Label ("SpeedText", canvas, "0KMH");
			var coins = Label ("CoinText", canvas, "0");
			var distance = Label ("DistanceText", canvas, "0.00 KM");
			var trophies = Label ("TrophyLable", canvas, "0");
			var highSpeed = Label ("HighSpeedLable", canvas, "HIGH SPEED", active: false);
			var pause = Make ("PauseScreen", canvas, active: false);
			var counter = Make ("CounterScreen", canvas, active: false);
			var counterText = Label ("CounterText", counter, "3");
			var mask = Make ("EmptyMask", canvas, active: false);
			var gameEnd = Make ("GameEndScreen", canvas, active: false);
			var gameOver = Make ("GameOverScreen", gameEnd, active: false);
			var totalScore = Label ("TotalScoreText", gameOver, "0");
			var totalDistance = Label ("TotalDistanceText", gameOver, "0.00 KM");
			var totalCoins = Label ("TotalCoinsText", gameOver, "0");
			var life = Make ("LifeScreen", gameEnd, active: false);
			Label ("LifeText", life, "REVIVE FOR 250 COINS?");

			// The player root sits at z = -500, and every child offset below is local to it. For
			// example, the camera ends up at (0, 3, -506) in world space.
			var player = Make ("_CarController", z: -500);
			var driver = player.AddComponent<PlayerController> ();
			var carParent = Make ("CarParent", player);
			driver.CarParent = carParent.transform;
			// Index 0 and 1 here line up with PlayerCarsLights and with carMaterials.
			driver.PlayerCars = new[] { Car ("Pickup", carParent, 0), Car ("Car", carParent, 1) };
			driver.PlayerCarsLights = new[] { Make ("PickupLights", driver.PlayerCars [0], active: false), Make ("CarLights", driver.PlayerCars [1], active: false) };
			foreach (var car in driver.PlayerCars)
				car.AddComponent<WheelRotation> ().Tyers = new[] { Make ("Wheel", car).transform, Make ("Wheel", car).transform, Make ("Wheel", car).transform, Make ("Wheel", car).transform };
			// A 1.2 by 1 by 3 box under CarParent at the player's position, carrying TrackSpawner.
			var carTrigger = Box (Make ("CarTrigger", carParent), 1.2f, 1, 3);
			carTrigger.AddComponent<TrackSpawner> ();
			driver.CarCamera = Make ("CarCamera", player, y: 3, z: -6);
			driver.PickupSkid = Make ("PickupSkid", player, active: false);
			driver.NormalSkid = Make ("NormalSkid", player, active: false);
			// The last two arguments are enabled and playing. CarDrive and CarCrashed are marked
			// playing but disabled, so show, which lists only enabled playing sources, leaves them
			// out until a script enables them.
			driver.CarDriveAudioSource = Sound ("CarDrive", player, null, false, true);
			driver.CarHornAudioSource = Sound ("CarHorn", player, horn, false);
			driver.RoadSideAudioSource = Sound ("RoadSide", player, effect, false);
			driver.CarCrashedAudioSource = Sound ("CarCrashed", player, effect, false, true);
			driver.CarDriftAudioSource = Sound ("CarDrift", player, effect, true);
			driver.CoinPickUpAudioSource = Sound ("CoinPickUp", player, effect, true);
			driver.FireworkAudioSource = Sound ("Fireworks", player, effect, true);
			driver.NormalCar = normalCar;
			driver.PickupCar = pickupCar;
			driver.PlayerCarsMaterials = carMaterials;
			driver.MiminumClampX = -5;
			driver.MaximumClampX = 5;
			driver.HighSpeedLable = highSpeed.gameObject;

			var road = Make ("Road");
			// MapSpawnTrigger is at world z -250 and the car trigger at -500. Boxes overlap when
			// twice the centre distance is below the summed sizes on every axis. On z that sum is
			// 2 + 3 = 5, so the player must come within 2.5 of -250; on x it must be within (12 +
			// 1.2) / 2 = 6.6.
			Box (Make ("MapSpawnTrigger", road, z: -250), 12, 4, 2);
			// An inactive template for coins, flagged IsCoin and given the same lanes as the
			// vehicles.
			var coinSet = Make ("CoinSet", active: false);
			var coinLanes = coinSet.AddComponent<VehicleManager> ();
			coinLanes.IsCoin = true;
			coinLanes.XPositions = Lanes;
			// Five coins at local z 0, 4, 8, 12 and 16, each a unit box with CoinAnimation.
			for (int i = 0; i < 5; i++)
				Box (Make ("Coin", coinSet, z: i * 4), 1, 1, 1).AddComponent<CoinAnimation> ();

			var game = Make ("MainGameManager").AddComponent<MainGameManager> ();
			game.RoadBlocks = new[] { road };
			// Two vehicle templates and the coin set, all built inactive.
			game.Vehicles = new[] { Vehicle ("Sedan"), Vehicle ("Truck"), coinSet };
			game.PauseScreen = pause;
			game.ScoreText = score;
			game.SpeedText = speed;
			game.CoinText = coins;
			game.DistanceText = distance;
			game.SpawnedParent = Make ("SpawnedParent");
			game.EmptyMask = mask;
			game.ExplosionParticle = Make ("ExplosionParticle", active: false);
			game.GameEndScreen = gameEnd;
			game.GameOverScreen = gameOver;
			game.LifeScreen = life;
			// The Animator sits on GameEndScreen, the parent of both GameOverScreen and
			// LifeScreen.
			game.GameOverAnimator = gameEnd.AddComponent<Animator> ();
			game.TotalScoreText = totalScore;
			game.TotalDistanceText = totalDistance;
			game.TotalCoinsText = totalCoins;
			game.CounterText = counterText;
			game.CounterScreen = counter;
			game.GreenLight = Box (Make ("GreenLight", active: false), 2, 3, 1);
			game.FireworksParticle = Make ("FireworksParticle", active: false);
			game.FlowerParticle = Make ("FlowerParticle", active: false);
			// A child of the player, so this point follows it, 2 up and 8 ahead.
			game.FlowerParticlePosition = Make ("FlowerParticlePosition", player, y: 2, z: 8);
			game.PlayerObject = player;
			game.TrophyLable = trophies;
			SoundManager ();
			Make ("BackButtonManager").AddComponent<BackButtonManager> ();
		}

		/// <summary>A road vehicle template: front, body and overlap colliders, shadows and particle points.</summary>
		static GameObject Vehicle (string name)
		{
			// A root object built inactive. While it stays inactive, none of its behaviours start
			// and its colliders take no part in triggers.
			var vehicle = Make (name, active: false);
			var manager = vehicle.AddComponent<VehicleManager> ();
			manager.XPositions = Lanes;
			// Along the vehicle's z, the front box sits 2.5 ahead, the 4-long body box at the
			// centre, and the 8-long overlap box with OverlapManager around both.
			Box (Make ("VehicleColliderFront", vehicle, z: 2.5f), 1.2f, 1, 1);
			Box (Make ("VehicleBodyCollider", vehicle), 1.2f, 1, 4);
			Box (Make ("VehicleOverlap", vehicle), 1, 1, 8).AddComponent<OverlapManager> ();
			manager.Shadow1Way = Make ("Shadow1Way", vehicle, active: false);
			manager.Shadow2Way = Make ("Shadow2Way", vehicle, active: false);
			manager.FrontParticle = Make ("FrontParticle", vehicle, z: 3);
			manager.BackParticle = Make ("BackParticle", vehicle, z: -2.5f);
			return vehicle;
		}

		static GameObject Car (string name, GameObject parent, int material)
		{
			var car = Make (name, parent);
			// Records the material per object so Session's show can print the car's colour. The
			// indexer overwrites any earlier entry for the same object.
			Paint [car] = carMaterials [material];
			return car;
		}

		static SoundManager SoundManager ()
		{
			// global:: selects the script type, since SoundManager here names this method.
			var manager = Make ("SoundManager").AddComponent<global::SoundManager> ();
			// TapSound is enabled but not playing, and the same clip is also stored as TapClip.
			manager.Sound_AS = Sound ("TapSound", manager.gameObject, tap, true);
			manager.TapClip = tap;
			return manager;
		}

		static AudioSource Sound (string name, GameObject parent, AudioClip clip, bool enabled, bool playing = false)
		{
			// A null parent makes the source's object a root.
			var source = Make (name, parent).AddComponent<AudioSource> ();
			source.clip = clip;
			source.enabled = enabled;
			// Play only marks the source playing, independently of enabled, which is why both
			// flags are passed in.
			if (playing)
				source.Play ();
			return source;
		}

		static GameObject Box (GameObject obj, float x, float y, float z)
		{
			// Only the size is set; the box's centre is the object's world position.
			obj.AddComponent<Collider> ().size = new Vector3 (x, y, z);
			return obj;
		}

		static Text Label (string name, GameObject parent, string text, bool active = true)
		{
			var label = Make (name, parent, active: active).AddComponent<Text> ();
			label.text = text;
			return label;
		}

		static AudioClip Clip (string name) => new AudioClip { name = name };

		static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
		{
			var obj = new GameObject (name);
			// The parent is set before the position because setting a parent keeps the world
			// position; the local x, y, z written next are then relative to the parent. A null or
			// destroyed parent, tested through Object's bool conversion, leaves a root.
			obj.transform.parent = parent ? parent.transform : null;
			obj.transform.localPosition = new Vector3 (x, y, z);
			obj.SetActive (active);
			return obj;
		}
	}
}
