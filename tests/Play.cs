using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start: its scenes from the splash scene and its commands. Each test
/// launches a fresh engine with a PlayerPrefs file of its own and a fixed random seed.
/// </summary>
public abstract class Play : IDisposable
{
	protected const string Menu = "wait 0.6";
	protected readonly string[] ToCarSelection = { "tap MainMenuManager.OnClickPlayButton", "wait 0.2" };
	protected readonly string[] ToOneWay = { "tap CarSelectionManager.LoadOneWay", "wait 0.2" };
	protected readonly string Prefs = Path.GetTempFileName ();
	Session session;

	protected Play () => Launch ();

	public void Dispose () => File.Delete (Prefs);

	static readonly Dictionary<FieldInfo, object> FirstStatics = typeof (SharedData).Assembly.GetTypes ().Append (typeof (admob.Admob))
		.SelectMany (t => t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where (f => !f.IsLiteral)
		.ToDictionary (f => f, f => f.GetValue (null));

	/// <summary>A new launch: the scripts' static values start over, as in a new process.</summary>
	protected void Launch ()
	{
		foreach (var (field, value) in FirstStatics)
			field.SetValue (null, value);
		session = Session.Open (Prefs, 7);
	}

	/// <summary>Runs the commands and returns what they printed; a script's exception fails the test.</summary>
	protected string Do (params object[] commands)
	{
		var output = new StringWriter ();
		var console = Console.Out;
		Console.SetOut (output);
		try {
			foreach (var command in commands.SelectMany (c => c as string[] ?? new[] { (string)c }))
				session.Run (command);
		} finally {
			Console.SetOut (console);
		}
		Assert.DoesNotContain ("Exception", output.ToString ());
		return output.ToString ();
	}

	protected static PlayerController Car => PlayerController.Instance;
	protected static MainGameManager Game => MainGameManager.Instance;
	protected static float CarZ => Car.CarParent.position.z;

	protected static List<VehicleManager> Spawned (bool coins = false) => Game.SpawnedParent.transform.Cast<Transform> ()
		.Select (t => t.GetComponent<VehicleManager> ()).Where (v => v.IsCoin == coins).ToList ();

	/// <summary>Waits in steps until the condition holds, at most the seconds given.</summary>
	protected void WaitUntil (Func<bool> condition, float seconds, float step = 0.1f)
	{
		for (float waited = 0; !condition (); waited += step) {
			Assert.True (waited < seconds, "waited in vain");
			Do (FormattableString.Invariant ($"wait {step}"));
		}
	}

	/// <summary>Tilts the phone just enough to bring the car to x, then holds it straight.</summary>
	protected void SteerTo (float x)
	{
		for (int frame = 0; Math.Abs (Car.PositionClamp.x - x) > 0.01f; frame++) {
			Assert.True (frame < 120, "could not steer there");
			Do (FormattableString.Invariant ($"tilt {Math.Clamp ((x - Car.PositionClamp.x) * 80 / Math.Min (Car.CarVelocity, 90), -1, 1)}"), "wait 0.017");
		}
		Do ("tilt 0");
	}
}
