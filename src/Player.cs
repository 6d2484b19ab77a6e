/*
 * Acts as an event hub on the player object: sibling components subscribe in their Awake and call
 * the Fire methods to broadcast actions, such as boosts, drifts, deaths, item hits and transform
 * updates, to every other subscriber. The Request methods work the other way round. A caller
 * passes a variable by reference, and whichever component answers that request writes its current
 * state into it. This lets components read each other's state without holding references to one
 * another. Every Fire and Request method does nothing when the event has no subscribers, so a
 * Request then hands the caller's initial value back unchanged.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	/// <summary>
	/// Signature for events that carry no data.
	/// </summary>
	public delegate void OnAction ();
	public event OnAction HandleBoost;
	public event OnAction HandleFuelEmpty;
	public event OnAction HandleTrackFinished;
	public event OnAction HandleTurnLeft;
	public event OnAction HandleTurnRight;

    /// <summary>
    /// Signature for events that carry one value.
    /// </summary>
    public delegate void OnAction<T>(T inT);
    public event OnAction<bool> HandleDrift;
    public event OnAction<bool> HandleFreeze;
    public event OnAction<bool> HandleIsLaneChangeAllowed;
    public event OnAction<Item> HandleHitItem;
    public event OnAction<Section.Dir> HandleDriftDir;
    public event OnAction<Vector3> HandleDeath;

    /// <summary>
    /// Signature for events that carry two values, a position and rotation for the transform
    /// events.
    /// </summary>
    public delegate void OnAction<T,U>(T inT, U inU);
    public event OnAction<Vector3, Quaternion> HandleTransformUpdated;
    public event OnAction<Vector3, Quaternion> HandleVehicleTransformUpdated;
    public event OnAction<Vehicle> HandleVehicleChanged;

    /// <summary>
    /// Handlers get the caller's variable by reference. With several subscribers, each one runs in
    /// turn on that same variable, so the last one to write decides the result.
    /// </summary>
    public delegate void OnRequest<T> (ref T inT);
	public event OnRequest<bool> HandleIsGroundedRequest;
	public event OnRequest<float> HandleFuelRequest;
	public event OnRequest<float> HandleSpeedRequest;
	public event OnRequest<Section> HandleSectionRequest;
	public event OnRequest<Section.Dir> HandleDirRequest;
	public event OnRequest<Vector3> HandleVelocityRequest;

	/// <summary>
	/// The call is skipped when no handler is attached, because invoking a null delegate would
	/// throw.
	/// </summary>
	public void FireBoost () {
		if (HandleBoost != null) {
            HandleBoost();
		}
	}

	public void FireDeath (Vector3 inVelocity) {
		if (HandleDeath != null) {
			HandleDeath(inVelocity);
		}
	}

	public void FireDrift (bool inIsDrift) {
		if (HandleDrift != null) {
			HandleDrift(inIsDrift);
		}
	}

	public void FireDriftDir (Section.Dir inDir) {
		if (HandleDriftDir != null) {
			HandleDriftDir(inDir);
		}
	}

	public void FireFreeze (bool inIsFrozen) {
		if (HandleFreeze != null) {
            HandleFreeze(inIsFrozen);
		}
	}

	public void FireFuelEmpty () {
		if (HandleFuelEmpty != null) {
			HandleFuelEmpty();
		}
	}

	public void FireHitItem (Item inItem) {
		if (HandleHitItem != null) {
			HandleHitItem(inItem);
		}
	}

	public void FireIsLaneChangeAllowed (bool inIsAllowed) {
		if (HandleIsLaneChangeAllowed != null) {
            HandleIsLaneChangeAllowed(inIsAllowed);
		}
	}

	public void FireTrackFinished () {
		if (HandleTrackFinished != null) {
			HandleTrackFinished();
		}
	}

	public void FireTransformUpdated (Vector3 inPos, Quaternion inRotation) {
		if (HandleTransformUpdated != null) {
			HandleTransformUpdated(inPos, inRotation);
		}
	}

	public void FireTurnLeft () {
		if (HandleTurnLeft != null) {
			HandleTurnLeft();
		}
	}

	public void FireTurnRight () {
		if (HandleTurnRight != null) {
			HandleTurnRight();
		}
	}

	public void FireVehicleChanged (Vehicle inVehicle) {
		if (HandleVehicleChanged != null) {
			HandleVehicleChanged(inVehicle);
		}
	}

    public void FireVehicleTransformUpdated (Vector3 inPos, Quaternion inRot) {
        if (HandleVehicleTransformUpdated != null) {
            HandleVehicleTransformUpdated(inPos, inRot);
        }
    }

    /// <summary>
    /// The caller must set inDir beforehand, because it comes back unchanged when no component
    /// answers.
    /// </summary>
    public void RequestDirection (ref Section.Dir inDir) {
		if (HandleDirRequest != null) {
			HandleDirRequest(ref inDir);
		}
	}

	public void RequestFuel (ref float inFuel) {
		if (HandleFuelRequest != null) {
			HandleFuelRequest(ref inFuel);
		}
	}

	public void RequestIsGrounded (ref bool inIsGrounded) {
		if (HandleIsGroundedRequest != null) {
			HandleIsGroundedRequest(ref inIsGrounded);
		}
	}

	public void RequestSection (ref Section inSection) {
		if (HandleSectionRequest != null) {
			HandleSectionRequest(ref inSection);
		}
	}

	public void RequestSpeed (ref float inSpeed) {
		if (HandleSpeedRequest != null) {
			HandleSpeedRequest(ref inSpeed);
		}
	}

	public void RequestVelocity (ref Vector3 inVel) {
		if (HandleVelocityRequest != null) {
			HandleVelocityRequest(ref inVel);
		}
	}

}
