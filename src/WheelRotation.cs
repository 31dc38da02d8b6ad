/*
 * Spins each tyre about its local x axis at 20 degrees per second per speed unit, so speed 60
 * gives 1200 degrees per second. Spinning pauses while MainGameManager's CounterScreen is active.
 */
using UnityEngine;

public class WheelRotation : MonoBehaviour {
public Transform[] Tyers;

	void Start () {
		
	}
	
	
	void Update () {
		if(MainGameManager.Instance){
			if(MainGameManager.Instance.CounterScreen.activeSelf){
				return;
			}
		}
			for(int i=0;i<Tyers.Length;i++){
                Tyers[i].Rotate(Vector3.right * Time.deltaTime*PlayerController.Instance.CarVelocity*20);
            }
	}
}
