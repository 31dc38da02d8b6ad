/*
 * Drives the player car each frame. It moves forward at CarVelocity and steers sideways from
 * device tilt between road edges, slowing on edge contact. The camera, engine pitch, skid marks
 * and speed label are kept in step with that motion. Other scripts reach it through the static
 * Instance set in Awake, and the freeze methods briefly lock sideways steering and clear
 * themselves after half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
	public static PlayerController Instance;
	public Transform CarParent;
	public GameObject OppositeLaneAlert;
	public GameObject[] PlayerCars;
	public Material[] PlayerCarsMaterials;
	public GameObject[] PlayerCarsLights;
	public bool CanMoveCar;
	public int CarVelocity = 1;
	public int CarVelocityForDrift;
	public int Distance;
	public GameObject HighSpeedLable;
	public bool CanDecreaseSpeed = true;

	[Header ("**************** FREEZE *************")]
	public bool Is_Left_XFreezed;
	public float Freezed_LeftX;
	public bool Is_Right_XFreezed;
	public float Freezed_RightX;
	public Vector3 PositionClamp;
	public float MiminumClampX;
	public float MaximumClampX;
	public float Drift_New_X;
	public float Drift_Old_X;
	public float Drift_Speed;

	[Header ("**************** AUDIO MANAGER *************")]
	public AudioSource CarDriveAudioSource;
	public AudioSource CarHornAudioSource;
	public AudioSource RoadSideAudioSource;
	public AudioSource CarCrashedAudioSource;
	public AudioSource CarDriftAudioSource;
	public AudioSource CoinPickUpAudioSource;
	public AudioSource FireworkAudioSource;
	public float DrivePitch;
	public AudioClip NormalCar;
	public AudioClip PickupCar;

	public GameObject CarCamera;

	public GameObject PickupSkid, NormalSkid;
	public bool IsSkidEnabled;

	public GameObject BGSound;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		SetSelectedCar ();
		BGSound = GameObject.Find ("BGSound");
		// Stopping before playing restarts the background track from its beginning. An object
		// named BGSound with an AudioSource must exist in the scene.
		BGSound.GetComponent<AudioSource> ().Stop ();
		BGSound.GetComponent<AudioSource> ().Play ();



	}


	void SetSelectedCar ()
	{
		// Selected car 0 gets the pickup engine clip and model, and any other value gets the
		// normal ones. The material index uses the raw value, so it must fit the materials array.
		// Without CarColors nothing is changed.
		if (CarColors.Instance) {
			if (CarColors.Instance.SelectedCar == 0) {
				CarDriveAudioSource.clip = PickupCar;
			} else {
				CarDriveAudioSource.clip = NormalCar;
			}

			PlayerCarsMaterials [CarColors.Instance.SelectedCar].color = CarColors.Instance.CarColorsArray [CarColors.Instance.SelectedCarColor];
		}
		if (CarColors.Instance) {
			if (CarColors.Instance.SelectedCar == 0) {
				PlayerCars [0].SetActive (true);
				PlayerCars [1].SetActive (false);
			} else {
				PlayerCars [0].SetActive (false);
				PlayerCars [1].SetActive (true);
			}
		}
	}

	void Update ()
	{
		if (!CanMoveCar || MainGameManager.Instance.IsGameOver) {
			return;
		}
		transform.Translate (Vector3.forward * Time.deltaTime * CarVelocity);

		// A car at local z -500 reports 0, and one at z 250 reports 750.
		Distance = (int)(transform.localPosition.z + 500);

		// Drift Code
		CarVelocityForDrift = CarVelocity;
		if (CarVelocityForDrift > 90) {
			CarVelocityForDrift = 90;
		}
		// The sideways step is tilt times frame time times speed, with speed capped at 90, times
		// 0.75. Tilt 0.5 over a 0.02 s frame at speed 120 gives 0.5 × 0.02 × 90 × 0.75 = 0.675
		// units.
		PositionClamp.x = PositionClamp.x + (Input.acceleration.x * Time.deltaTime * CarVelocityForDrift * 0.75f);
		
		if (PositionClamp.x < MiminumClampX) {
			PositionClamp.x = MiminumClampX;
			// Touching an edge costs 3 speed, never going below the minimum. The CanDecreaseSpeed
			// cooldown limits this to once per 0.1 s.
			DescreaseCarSpeedByRoadPanel ();
		}
		if (PositionClamp.x > MaximumClampX) {
			PositionClamp.x = MaximumClampX;
			DescreaseCarSpeedByRoadPanel ();
		}


		if (PositionClamp.x == MiminumClampX || PositionClamp.x == MaximumClampX) {
			// The source is enabled only on the frame the car first reaches an edge, so the scrape
			// plays once per contact instead of restarting every frame.
			if (!RoadSideAudioSource.enabled) {
				RoadSideAudioSource.enabled = true;
				PlayMetalSound ();
			}
		} else if (RoadSideAudioSource.enabled) {
			RoadSideAudioSource.enabled = false;
			RoadSideAudioSource.Stop ();
		}
		
		// Freeze limits are applied after the edge clamp, so while active they take priority over
		// the road edges.
		if(Is_Left_XFreezed){
			if(PositionClamp.x>Freezed_LeftX){
				PositionClamp.x=Freezed_LeftX;
			}
		}
		if(Is_Right_XFreezed){
			if(PositionClamp.x<Freezed_RightX){
				PositionClamp.x=Freezed_RightX;
			}
		}

		CarParent.transform.localPosition = PositionClamp;

		Vector3 CarCameraTemp = CarCamera.transform.localPosition;
		CarCameraTemp.x = PositionClamp.x / 2;
		CarCamera.transform.localPosition = CarCameraTemp;


		Drift_New_X = CarParent.transform.localPosition.x;
		// Drift speed is the sideways change since the last frame. More than 0.5 units in one
		// frame at a speed above 95 starts skid marks and the drift sound.
		Drift_Speed = Mathf.Abs (Drift_New_X - Drift_Old_X);
		Drift_Old_X = Drift_New_X;
		if (Drift_Speed > 0.5f && CarVelocity > 95) {
			EnableSkid ();
			if (!CarDriftAudioSource.isPlaying) {
				CarDriftAudioSource.Play ();
			}
		}

		// Pitch is 1 + speed/100, held between 1 and 2. Speed 60 gives 1.6, and speed 150 gives
		// 2.5, which is held to 2. The 100f keeps the division fractional.
		DrivePitch = 1 + (CarVelocity / 100f);
		if (DrivePitch < 1) {
			DrivePitch = 1;
		}
		if (DrivePitch > 2) {
			DrivePitch = 2;
		}
		CarDriveAudioSource.pitch = DrivePitch;
		if (CarVelocity >= 100) {
			if (!HighSpeedLable.activeSelf) {
				HighSpeedLable.SetActive (true);
			}
		} else {
			if (HighSpeedLable.activeSelf) {
				HighSpeedLable.SetActive (false);
			}
		}


	}

	void PlayMetalSound ()
	{
		RoadSideAudioSource.Play ();
	}

	public void FreezeXMovement_Left ()
	{
		if (!Is_Left_XFreezed) {
			// Caps x at 0.25 below its current value for 0.5 s, which nudges the car left and
			// blocks rightward steering. Calls made during the freeze are ignored.
			Freezed_LeftX = PositionClamp.x - 0.25f;
			Is_Left_XFreezed = true;
			Invoke ("UnFreezeXMovement_Left", 0.5f);
		}
	}
	private void UnFreezeXMovement_Left(){
		Is_Left_XFreezed=false;
	}
	
	public void FreezeXMovement_Right(){
		if(!Is_Right_XFreezed){
			Freezed_RightX=PositionClamp.x+0.25f;
			Is_Right_XFreezed=true;
			Invoke("UnFreezeXMovement_Right",0.5f);
		}
	}
	private void UnFreezeXMovement_Right(){
		Is_Right_XFreezed=false;
	}




	void DescreaseCarSpeed ()
	{
		if (CanDecreaseSpeed) {
			CanDecreaseSpeed = false;
			Invoke ("EnableCanDecrease", 0.5f);
			if (CarVelocity > MainGameManager.Instance.MininumSpeed) {
				CarVelocity--;
			}
		}
	}

	void DescreaseCarSpeedByRoadPanel ()
	{
		if (CanDecreaseSpeed) {
			CanDecreaseSpeed = false;
			Invoke ("EnableCanDecrease", 0.1f);
			if (CarVelocity > MainGameManager.Instance.MininumSpeed) {
				CarVelocity = CarVelocity - 3;
				if (CarVelocity < MainGameManager.Instance.MininumSpeed) {
					CarVelocity = MainGameManager.Instance.MininumSpeed;
				}
			}
		}
	}



	void EnableCanDecrease ()
	{
		CanDecreaseSpeed = true;
	}


	//Skid Code
	void EnableSkid ()
	{
		// The skid object is parented under the active car at its origin. After 0.2 s it is
		// detached but left active, and no new skid starts before then.
		if (!IsSkidEnabled) {
			if (CarColors.Instance) {
				if (CarColors.Instance.SelectedCar == 0) {
					PickupSkid.transform.parent = PlayerCars [0].transform;
					PickupSkid.transform.localPosition = Vector3.zero;
					PickupSkid.SetActive (true);
				} else {
					NormalSkid.transform.parent = PlayerCars [1].transform;
					NormalSkid.transform.localPosition = Vector3.zero;
					NormalSkid.SetActive (true);
				}
			}
			Invoke ("DisableSkid", 0.2f);
			IsSkidEnabled = true;
		}

	}

	void DisableSkid ()
	{
		if (IsSkidEnabled) {
			if (CarColors.Instance) {
				if (CarColors.Instance.SelectedCar == 0) {

					PickupSkid.transform.parent = null;
				} else {
					NormalSkid.transform.parent = null;
				}
			}
			IsSkidEnabled = false;
		}
	}






}
