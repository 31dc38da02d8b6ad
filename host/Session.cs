/*
 * Starts a run of the game and plays it from text commands. Open resets the engine with a seed,
 * points PlayerPrefs at a file, registers the scenes and builds scene 0. Main then feeds each line
 * of standard input to Run until input ends or the game quits. Tap, back and drag set their input
 * and advance one frame, since the engine clears that input at each frame's end. Tilt and
 * background change state without a frame, and show prints the active canvas and sounds, or one
 * object's subtree.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The start: registers the five scenes, loads scene 0 and plays the player's commands, one a line:
	/// tap Component.Method [int], back, tilt X, drag DX DY, wait S, background, show [NAME].
	/// </summary>
	public class Session
	{
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		public static Session Open (string prefsFile, int seed)
		{
			Engine.Reset (seed);
			PlayerPrefs.File = prefsFile;
			Scenes.Register ();
			Engine.LoadScene (0);
			return new Session ();
		}

		public static void Main (string[] args)
		{
			// With no argument, prefs go to PlayerPrefs.txt. The tick-count seed gives a different
			// random sequence each run, while calling Open with a fixed seed repeats it.
			var session = Open (args.Length > 0 ? args [0] : "PlayerPrefs.txt", Environment.TickCount);
			string line;
			while (!Engine.HasQuit && (line = Console.ReadLine ()) != null)
				session.Run (line);
		}

		public void Run (string line)
		{
			// Empty words are dropped, so a blank line gives no words, FirstOrDefault gives null
			// and nothing happens.
			var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			switch (words.FirstOrDefault ()) {
			case null:
				return;
			case "tap":
				// Every word after the button is parsed as an int argument: tap A.B 3 7 passes 3
				// and 7, so only methods with two parameters match. A word that is not a number
				// throws FormatException out of Run.
				Tap (words [1], words.Skip (2).Select (w => (object)int.Parse (w, Invariant)).ToArray ());
				Engine.Frame ();
				break;
			case "back":
				Input.keyReleased = KeyCode.Escape;
				Engine.Frame ();
				break;
			case "tilt":
				// No frame passes, and the tilt stays for every later frame until the next tilt or
				// a reset.
				Input.acceleration = new Vector3 (float.Parse (words [1], Invariant), 0, 0);
				break;
			case "drag":
				Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2 (float.Parse (words [1], Invariant), float.Parse (words [2], Invariant)) } };
				Engine.Frame ();
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames and wait
				// 0.01 runs one. The loop stops early once the game quits.
				for (int frames = (int)Math.Round (double.Parse (words [1], Invariant) * 60); frames > 0 && !Engine.HasQuit; frames--)
					Engine.Frame ();
				break;
			case "background":
				// Sends to a snapshot, so handlers may make or destroy objects while the message
				// goes out.
				foreach (var obj in Engine.Objects.ToList ())
					obj.SendMessage ("OnApplicationPause", true);
				break;
			case "show":
				if (words.Length > 1)
					ShowObject (Engine.Objects.OrderBy (o => !o.activeInHierarchy).FirstOrDefault (o => o.name == words [1]), 0);
				else
					Show ();
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				break;
			}
		}

		/// <summary>Presses a button: calls that public method on the loaded component of that type.</summary>
		static void Tap (string button, object[] args)
		{
			var parts = button.Split ('.');
			// Inactive objects are searched too. Only the first component whose type name matches,
			// in object creation order, is tried, and its public method is picked by name and
			// parameter count.
			var component = Engine.Objects.SelectMany (o => o.GetComponents<Component> ()).FirstOrDefault (c => c.GetType ().Name == parts [0]);
			var method = component?.GetType ().GetMethods ().FirstOrDefault (m => m.Name == parts [1] && m.GetParameters ().Length == args.Length);
			if (method == null)
				Console.WriteLine ("no such button here: " + button);
			else
				try {
					method.Invoke (component, args);
				} catch (System.Reflection.TargetInvocationException e) {
					Console.WriteLine ("Exception: " + e.InnerException);
				}
		}

		static void Show ()
		{
			Console.WriteLine ("scene: " + Engine.ActiveScene);
			// Find returns only an active Canvas; with none, only the scene and the sounds are
			// printed.
			var canvas = GameObject.Find ("Canvas");
			if (canvas)
				foreach (Transform child in canvas.transform)
					ShowActive (child.gameObject, 1);
			// A source counts only if its object is active in the hierarchy, the source is enabled
			// and it is marked playing.
			var sounds = Engine.Objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<AudioSource> ()).Where (s => s && s.enabled && s.isPlaying);
			Console.WriteLine ("sounds (volume " + AudioListener.volume.ToString (Invariant) + "): " + string.Join (", ", sounds.Select (s => s.name)));
		}

		static void ShowActive (GameObject obj, int depth)
		{
			if (!obj.activeSelf)
				return;
			var label = obj.GetComponent<Text> ();
			Console.WriteLine (new string (' ', 2 * depth) + obj.name + (label ? ": " + label.text : ""));
			foreach (Transform child in obj.transform)
				ShowActive (child.gameObject, depth + 1);
		}

		static void ShowObject (GameObject obj, int depth)
		{
			if (!obj) {
				Console.WriteLine ("nothing of that name here");
				return;
			}
			var label = obj.GetComponent<Text> ();
			// The position printed is the world one. Rotation is compared through its two-decimal
			// text form, so angles under 0.005 print nothing; the colour comes from Scenes.Paint.
			Console.WriteLine (new string (' ', 2 * depth) + obj.name + (obj.activeSelf ? " active " : " inactive ") + obj.transform.position
				+ (obj.transform.localEulerAngles.ToString () != Vector3.zero.ToString () ? " turned " + obj.transform.localEulerAngles : "") + (label ? ": " + label.text : "") + (Scenes.Paint.TryGetValue (obj, out var paint) ? " colour " + Scenes.ColourName (paint.color) : ""));
			foreach (Transform child in obj.transform)
				ShowObject (child.gameObject, depth + 1);
		}
	}
}
