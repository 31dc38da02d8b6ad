/*
 * Runs the main menu. On start it keeps the screen awake and moves the ad banner to the top. Each
 * frame it slides the showcase vehicle parent along and swaps the model when the parent wraps. Its
 * public methods act as button handlers for play, settings, sound, rating and sharing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {

	public GameObject MainScreen;
	public GameObject SettingScreen;
	public Transform[] Tyres;

	[Header("******* ANIMATION *********")]
	public GameObject[] AllVehicles;
	public GameObject VehicleParent;
	public int CurrentVehicles;
	private string BothLinkTest= "http://links.example/car-racing-3d";

	void Start () {
		// Keeps the screen from dimming or sleeping while the menu is open.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;

		if(PhotonAdManager.Instance){
			// The banner is shown again only when its stored position changes, so returning to the
			// menu with it already at the top does not show it twice.
			if(SharedData.BannerPosition!=SharedData.TOP_CENTER){
				SharedData.BannerPosition=SharedData.TOP_CENTER;
				PhotonAdManager.Instance.ShowBanner();
			}
		}
		
	}
	

	void Update () {
		// Animation
		VehicleParent.transform.Translate(Vector3.forward*Time.deltaTime*2);
		// The parent moves 2 units per second and jumps from -21 back to 50, so one pass covers 71
		// units, about 35.5 seconds. The wrap only happens if forward motion lowers local x.
		if(VehicleParent.transform.localPosition.x<-21){
			Vector3 Temp=VehicleParent.transform.localPosition;
			Temp.x=50;
			VehicleParent.transform.localPosition=Temp;
			SwitchVehicles();
		}
	}

	public void OnClickPlayButton(){
		SoundManager.Instance.PlayTapSound();
		// The static target name is set before the scene load so it is already in place when the
		// loading scene starts.
		LoadingScreen.SceneName="CarSelection";
		SceneManager.LoadScene("LoadingScreen");
	}

	public void OnClickSettingButton(){
		MainScreen.SetActive(false);
		SoundManager.Instance.PlayTapSound();
		SettingScreen.SetActive(true);
	}

	public void OnClickBackButton(){
		MainScreen.SetActive(true);
		SoundManager.Instance.PlayTapSound();
		SettingScreen.SetActive(false);
	}
	
	// Setting Screen Codes
	public void RateTheGame(){
		SoundManager.Instance.PlayTapSound();
		Application.OpenURL(SharedData.AndroidRateLink);
	}
	
	public void OpenMoreGame(){
		SoundManager.Instance.PlayTapSound();
		Application.OpenURL(SharedData.AndroidMoreLink);
	}

	public void ChangeTheSound(){
		SoundManager.Instance.PlayTapSound();
		SharedData.IsSoundEnabled=!SharedData.IsSoundEnabled;
		SoundManager.Instance.CheckSound();
	}
	
	void SwitchVehicles(){
		// Advancing past the last entry wraps to 0. For example, with 3 vehicles the index runs 1,
		// 2, 0.
		CurrentVehicles++;
		if(CurrentVehicles>AllVehicles.Length-1){
			CurrentVehicles=0;
		}

		for(int i=0;i<AllVehicles.Length;i++){
			AllVehicles[i].SetActive(false);
		}
		AllVehicles[CurrentVehicles].SetActive(true);
	}
	
	
	public void ShareTheGame(){
		NativeShare.Share(SharedData.AndroidRateLink,string.Empty,string.Empty,string.Empty,"text/plain",true,string.Empty);
	}
}
