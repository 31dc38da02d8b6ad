/*
 * Resolves overlaps between road vehicles through same-named trigger children that sit under each
 * VehicleManager.
 */
using UnityEngine;

public class OverlapManager : MonoBehaviour {


public VehicleManager VehicleManagerInstance;
public float LifeDifference;
	// Use this for initialization
	void Start () {
		VehicleManagerInstance=transform.parent.GetComponent<VehicleManager>();
	}

	void OnTriggerEnter(Collider other){
    if(other.name==gameObject.name){
        float OtherLifeTime= other.transform.parent.GetComponent<VehicleManager>().LifeTime;
      LifeDifference= VehicleManagerInstance.LifeTime-OtherLifeTime;

        // A positive difference means this vehicle has lived longer. It takes 2 below the other's
        // speed, so it moves at 24 when the other moves at 26.
        if(LifeDifference>0){
           VehicleManagerInstance.MovementSpeed=other.transform.parent.GetComponent<VehicleManager>().MovementSpeed-2;
        }

        // A vehicle younger than 2 seconds is removed outright, whichever side of the overlap it
        // is on.
        if(VehicleManagerInstance.LifeTime<2){
            Destroy(transform.parent.gameObject);
        }

    }
    }
}
