/*
 * Spawns and moves one road vehicle or coin. Start picks a random speed, lane and distance ahead
 * of the player car, then moves the object under the spawn parent. A check repeating every second
 * removes it once it is more than 150 units away, and the stop methods freeze it after a hit.
 */
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
	public float MovementSpeed;
	public float[] XPositions;
	public float Vehicle_ZPosition;
	public float DistanceFromPlayer;
	public GameObject PlayerCar;
	public GameObject Shadow1Way;
	public GameObject Shadow2Way;
	public bool IsCoin;
	public GameObject FrontParticle, BackParticle;
	public float LifeTime;

	void Start ()
	{
		//Initial Random Movement Speed
		MovementSpeed = Random.Range (15, 30);



		//Set the shadow
		if (!IsCoin) {
			if (SharedData.GAME_MODE == "OneWay") {
				Shadow1Way.SetActive (true);
			} else {
				Shadow2Way.SetActive (true);
			}
		}

		PlayerCar = GameObject.Find ("_CarController");
		if (IsCoin) {
			Vehicle_ZPosition = PlayerCar.transform.localPosition.z + 148;
		} else {
			// Coins always appear 148 units ahead of the player car, and vehicles appear 80 to 149
			// units ahead.
			Vehicle_ZPosition = PlayerCar.transform.localPosition.z + Random.Range (80, 150);
		}

		Vector3 Temp = transform.localPosition;
		Temp.z = Vehicle_ZPosition;

		//For Lane Selection
		int LaneIndex = Random.Range (0, XPositions.Length);
		Temp.x = XPositions [LaneIndex];
		transform.localPosition = Temp;
		// In two-way mode, lanes from index 2 upward are turned 180 degrees so those vehicles
		// drive the other way.
		if (SharedData.GAME_MODE == "TwoWay" && LaneIndex >= 2) {
			transform.localEulerAngles = new Vector3 (0, 180, 0);
		}

		//Calculate distance from Player Car
		CalculateDistanceFromPlayerCar ();

		transform.parent = MainGameManager.Instance.SpawnedParent.transform;
	}

	public void CalculateDistanceFromPlayerCar ()
	{
		DistanceFromPlayer = Vector3.Distance (transform.localPosition, PlayerCar.transform.localPosition);
		if (DistanceFromPlayer > 150) {
			Destroy (gameObject);
		}
		// Invoking itself again each second keeps the check running for as long as the object
		// exists.
		Invoke ("CalculateDistanceFromPlayerCar", 1f);
	}

	void Update ()
	{

		// LifeTime grows even while the car is stopped. OverlapManager compares it to decide which
		// overlapping vehicle to keep.
		LifeTime=LifeTime+Time.deltaTime;
		if (!PlayerController.Instance.CanMoveCar) {
			return;
		}			
		if (!IsCoin) {
			transform.Translate (Vector3.forward * Time.deltaTime * MovementSpeed);
		}
	}

	public void StopRoadVehicle ()
	{
		MovementSpeed = 0;
		Invoke ("ActualDestroy", 1f);
	}
	private void ActualDestroy(){
		// If the game is already over when the delay ends, the vehicle stays on screen.
		if(!MainGameManager.Instance.IsGameOver){
			print("Called"+MainGameManager.Instance.IsGameOver);
			Destroy (gameObject,0.1f);
		}
	}
	

	public void StopRoadVehicle2 ()
	{
		MovementSpeed = 0;
		if(SharedData.GAME_MODE=="OneWay"){
			GameObject Particle=Instantiate(MainGameManager.Instance.ExplosionParticle);
			Particle.transform.localPosition=BackParticle.transform.position;
			Particle.SetActive(true);
		}else{
			// The explosion goes at the front marker when the player is left of centre and at the
			// back marker otherwise. The particle has no parent, so its local position is its
			// world position.
			if(PlayerController.Instance.PositionClamp.x<0){
				GameObject Particle=Instantiate(MainGameManager.Instance.ExplosionParticle);
				Particle.transform.localPosition=FrontParticle.transform.position;
				Particle.SetActive(true);
			}else{
				GameObject Particle=Instantiate(MainGameManager.Instance.ExplosionParticle);
				Particle.transform.localPosition=BackParticle.transform.position;
				Particle.SetActive(true);
			}
		}
	}
}
