/*
 * Turns a viewed object by touch drag. Horizontal drag spins the CanOnlyVerticles transform about
 * y, and vertical drag tilts this transform about x. Roll is zeroed every frame, and the tilt is
 * kept out of the band between 10 and 340 degrees.
 */
using UnityEngine;

public class MouseRotate : MonoBehaviour {

	private Vector2 touchDeltaPosition;
	private Vector2 DeviceRotation;
	public Vector3 TempRotation;
	float RotationSpeed=5f;
	public Transform CanOnlyVerticles;
	Vector3 TempVector;
	
	void Start () {
	touchDeltaPosition.x=touchDeltaPosition.x/Screen.width;
		touchDeltaPosition.y=touchDeltaPosition.y/Screen.height;

		
	}
	
	
	void Update () {
		RotatePlatform();
			
	}
	void RotatePlatform(){
		// Every moving touch adds its own delta, so two fingers dragging together turn twice as
		// fast.
		foreach(Touch Touche in Input.touches){
			if(Touche.phase==TouchPhase.Moved){
				touchDeltaPosition=Touche.deltaPosition;
				DeviceRotation.x=touchDeltaPosition.y;
				DeviceRotation.y=-touchDeltaPosition.x;

				CanOnlyVerticles.Rotate(0,DeviceRotation.y*RotationSpeed*Time.deltaTime,0);
				transform.Rotate(DeviceRotation.x*RotationSpeed*Time.deltaTime,0,0);
			}

		}
		if(transform.localEulerAngles.z!=0){
			Vector3 Temp=transform.localEulerAngles;
			Temp.z=0;
			transform.localEulerAngles=Temp;
		}
		if(CanOnlyVerticles.localEulerAngles.z!=0){
			Vector3 Temp=CanOnlyVerticles.localEulerAngles;
			Temp.z=0;
			CanOnlyVerticles.localEulerAngles=Temp;
		}
		
		
		// Euler x is read in 0 to 360, so values above 10 and below 340 are snapped to the nearer
		// limit. For example, 25 becomes 10 and 300 becomes 340, which leaves a tilt range of -20
		// to 10 degrees.
		if(transform.localEulerAngles.x>10){
			if(transform.localEulerAngles.x<340){
				if(transform.localEulerAngles.x<180){

					TempVector=transform.eulerAngles;
					TempVector.x=10;
					TempVector.y=transform.eulerAngles.y;
					transform.localEulerAngles=TempVector;
				}else{
					TempVector=transform.eulerAngles;
					TempVector.x=340;
					TempVector.y=transform.eulerAngles.y;
					transform.localEulerAngles=TempVector;
				}	
			}
		}
	}
}
