/*
 * On each bounce event, rescales the "Vis" child from the second bounce value, clamped to
 * 0.75–1.25.
 */
using UnityEngine;

public class VehicleSquashAndStretch : MonoBehaviour {
	private Transform mVisTrans;
	
	void Awake() {
		mVisTrans = transform.FindChild("Vis");
		
        Vehicle theVehicle = GetComponent<Vehicle>();
        theVehicle.HandleBounce += OnBounce;
	}
	
	void OnBounce(float inX, float inY, float inZ) {
		Vector3 theScale = mVisTrans.localScale;
		
		float theMin = 0.75f;
		float theMax = 1.25f;
		
        const float theSquash = 1.0f;
		const float theStretch = 1.0f;
		
		// With inY 0.1, x and z become 0.9 and y becomes 1.1; with inY 0.5 they clamp to 0.75 and
		// 1.25.
		theScale.x = Mathf.Clamp(1.0f - inY * theSquash, theMin, theMax);
		theScale.y = Mathf.Clamp(1.0f + inY * theStretch, theMin, theMax);
		theScale.z = Mathf.Clamp(1.0f - inY * theSquash, theMin, theMax);
		
        mVisTrans.localScale = theScale;
	}
}
