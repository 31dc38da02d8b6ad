/*
 * Reacts to triggers hit by the object named CarTrigger and routes each by the other collider's
 * name to track spawning, coin pickup, vehicle stops, crashes or trophies. On any other object it
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrackSpawner : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	void OnTriggerEnter (Collider Trigger)
	{

		string TriggerName = Trigger.name;
		if (gameObject.name == "CarTrigger") {
			if (TriggerName == "MapSpawnTrigger") {
				MainGameManager.Instance.SpawnTrackModule ();
			}
			if (TriggerName == "Coin") {
				MainGameManager.Instance.OnCoinRecieved ();
				Trigger.SendMessage ("HideCoin");
			} else if (TriggerName == "VehicleColliderFront") {
				// A front hit only halts the vehicle, which is removed a second later unless the
				// game is over. A body hit also counts as a crash.
				Trigger.transform.parent.GetComponent<VehicleManager> ().StopRoadVehicle ();
			} else if (TriggerName == "VehicleBodyCollider") {
				Trigger.transform.parent.gameObject.SendMessage ("StopRoadVehicle2");
				MainGameManager.Instance.OnCollideWithVehicleBack (); 
			} else if (TriggerName == "GreenLight") {
				Destroy (Trigger.gameObject, 2f);
				MainGameManager.Instance.OnTrophyCollected ();
			}
		}
	}
}
