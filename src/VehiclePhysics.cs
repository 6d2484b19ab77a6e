/*
 * Keeps the vehicle's pose while alive and launches it as a physics body when it dies. Awake
 * subscribes to the Vehicle's death and transform-update events. While the vehicle is alive, each
 * transform update eases the rotation toward the given one and adds a yaw drift chosen by the
 * section direction. It then springs any sideways offset back to the new position. The first death
 * call enables the "Col" child and makes the rigidbody dynamic. It then applies a capped launch
 * velocity, a random spin and an explosion.
 */
using UnityEngine;

/**
  * VehiclePhysics
  * 
  * Apply rotation, drift and side spring to the vehicle, and physics forces on death.
  * 
  */
public class VehiclePhysics : MonoBehaviour {
    // is the vehicle dead?
    private bool mIsDead;
    
    // rotation for drift
    private float mDriftRot;
    private float mDriftRotGoal;
    
    // apply spring based rotation
    private Quaternion mRotation;
    
    // cached rigidbody ref
    private Rigidbody mRigidbody;
    
    // root vehicle component
    private Vehicle mVehicle;

    void Awake() {
        // The "Col" child stays inactive while alive; only OnDeath turns it back on.
        transform.FindChild("Col").gameObject.SetActive(false);
        
        mVehicle = GetComponent<Vehicle>();
        mVehicle.HandleDeath += OnDeath;
        mVehicle.HandleUpdateTransform += OnUpdateTransform;
    }
    
    void OnDeath(Vector3 inVelocity) {
        if (mIsDead) return;
        
        // Caps the launch speed at 10 and keeps its direction, so (0, 0, 30) becomes (0, 0, 10).
        if (inVelocity.magnitude > 10.0f) inVelocity = 10.0f * inVelocity.normalized;
        
        mIsDead = true;
        
        transform.FindChild("Col").gameObject.SetActive(true);
        
        // eject vehicle, hard!
        Rigidbody theRigidBody = GetComponent<Rigidbody>();
        // Forces only act on a non-kinematic body, so this must come before the AddForce calls.
        theRigidBody.isKinematic = false;
        theRigidBody.AddForce(inVelocity, ForceMode.VelocityChange);
        
        // spin vehicle
        float theTorque = 200.0f;
        theRigidBody.AddRelativeTorque(Random.Range(-theTorque,theTorque),Random.Range(-theTorque,theTorque),Random.Range(-theTorque,theTorque), ForceMode.VelocityChange);
        
        // explode!
        theRigidBody.AddExplosionForce(1500.0f, transform.position + transform.forward * 0.5f, 5.0f);
    }

    void OnEnable() {
        // Seeds the eased rotation from the current pose so the first lerp does not start from an
        // unset quaternion.
        mRotation = transform.rotation;
    }

    void OnUpdateTransform(Vector3 inPos, Quaternion inRot, Section.Dir inDir) {
        if (mIsDead) return;
        
        // The lerp factor scales with frame time, so at deltaTime 0.02 the rotation closes half
        // the gap each update.
        mRotation = Quaternion.Lerp(mRotation, inRot, 25.0f * Time.deltaTime);
        transform.rotation = mRotation;
        
        switch (inDir) {
            case Section.Dir.kNeutral:
                mDriftRotGoal = 0.0f;
                break;
            case Section.Dir.kLeft:
                mDriftRotGoal = -60.0f;
                break;
            case Section.Dir.kRight:
                mDriftRotGoal = 60.0f;
                break;
        }
        
        mDriftRot = Mathf.Lerp(mDriftRot, mDriftRotGoal, 10.0f * Time.deltaTime);
        transform.Rotate(0.0f, mDriftRot, 0.0f, Space.Self);
        
        
        // spring in/out when abruptly changing direction
        Vector3 theOldPos = transform.position;
        
        transform.position = inPos;
        
        // The previous position, expressed relative to the new pose; only its sideways x part is
        // kept below.
        Vector3 theRelPos = transform.InverseTransformPoint(theOldPos);
        
        if (Mathf.Abs(theRelPos.x) > 0.1f) {
            // Decays the offset toward zero: x = 1 at deltaTime 0.02 gives t = 0.8, leaving 0.2;
            // below 0.1 it snaps to zero.
            theRelPos.x = Mathf.Lerp(theRelPos.x, 0.0f, 40.0f * Time.deltaTime);
        }
        else {
            theRelPos.x = 0.0f;
        }
        
        theRelPos.y = 0.0f;
        theRelPos.z = 0.0f;
        
        transform.position = transform.TransformPoint(theRelPos);
    }
}
