using UnityEngine;

/**
  * VehicleShadow
  * 
  * Show and orient the shadow on the floor
  * 
  */
public class VehicleShadow : MonoBehaviour {
    // is the vehicle dead?
    private bool mIsDead;
	
	// layermask for ground layer
	private int mGroundLayer;
    
    // shadow object
    private GameObject mShadowGO;

	void Awake() {
		mGroundLayer = LayerMask.GetMask("Ground");
        
        mShadowGO = transform.FindChild("Shadow").gameObject;
        
        // death
        Vehicle theVehicle = GetComponent<Vehicle>();
        theVehicle.HandleDeath += OnDeath;
	}
    
    void OnDeath(Vector3 inT) {
        mIsDead = true;
        mShadowGO.SetActive(false);
        // The component stays enabled after death; FixedUpdate returns early while dead, so the
        // shadow stays hidden.
        enabled = true;
    }
	
	void FixedUpdate() {
        if (mIsDead) return;
        
		RaycastHit theRayHit;
		// The ray starts one unit above the vehicle and reaches 1.25, so the shadow shows only
		// when ground is within about a quarter unit below.
		if (Physics.Raycast(transform.position + transform.up, Vector3.down, out theRayHit, 1.25f, mGroundLayer)) {
			mShadowGO.SetActive(true);
            mShadowGO.transform.rotation = transform.rotation;
		}
		else {
            mShadowGO.SetActive(false);
		}
	}
}
