/*
 * Plays the tap sound for UI buttons and applies the global sound flag by setting the listener
 * volume to 1 or 0. The button label names the opposite action. Instance is set in Awake so other
 * scripts can use it from their Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;


	[Header("************* AUDIO SOURCE ***********")]
	public AudioSource Sound_AS;

	[Header("************* AUDIO CLIPS ***********")]
	public AudioClip TapClip;

	public Text SoundButtonText;

	void Awake()
	{
		Instance=this;
	}

	void Start () {
		CheckSound();
	}
	
	
	public void PlayTapSound(){
		Sound_AS.clip=TapClip;
		Sound_AS.PlayOneShot(TapClip);
	}
	
	
	
	// Change The Sound
	public void CheckSound(){
		if(SharedData.IsSoundEnabled){
			AudioListener.volume=1;
			if(SoundButtonText){
				SoundButtonText.text="SOUND OFF";
			}
		}else{
			AudioListener.volume=0;
			if(SoundButtonText){
				SoundButtonText.text="SOUND ON";
			}
		}
	}


}
