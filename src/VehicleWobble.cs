/*
 * On each bounce event, sets the "Vis" child's local yaw and roll from the first bounce value and
 * keeps its pitch.
 */
using UnityEngine;

/**
  * VehicleWobble
  * 
  * Apply wobble to account for spring bounce
  * 
  */
public class VehicleWobble : MonoBehaviour {
	private Transform mVisTrans;
	
	void Awake() {
		mVisTrans = transform.FindChild("Vis");
		
        Vehicle theVehicle = GetComponent<Vehicle>();
        theVehicle.HandleBounce += OnBounce;
	}
	
	void OnBounce(float inT, float inU, float inV) {
        Vector3 theRot = mVisTrans.localEulerAngles;
		// With inT 0.5, yaw becomes -10 and roll becomes 10 degrees.
		theRot.y = 20.0f * -inT;
		theRot.z = 20.0f * inT;
		mVisTrans.localEulerAngles = theRot;
	}
}
