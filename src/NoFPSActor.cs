/*
 * Event hub that lets an actor's components talk without direct references. Fire methods broadcast
 * a command to every subscriber of the matching Handle event. Request methods pass a caller-owned
 * value by ref through the subscribers, which may fill in or overwrite it. Every method checks for
 * subscribers first, so with none the call does nothing and a requested value keeps the caller's
 * initial value. With several subscribers to one request, each runs in subscription order on the
 * same variable, so the last write wins.
 */
using UnityEngine;

public class NoFPSActor : MonoBehaviour {

	public delegate void OnAction ();
	public delegate void OnAction<T> (T inT);
	public delegate void OnAction<T, U> (T inT, U inU);
	public delegate void OnAction<T, U, V>(T inT, U inU, V inV);
	/// <summary>
	/// The ref parameter lets a handler write its answer straight into the caller's variable, since
	/// a multicast event can't usefully return a value.
	/// </summary>
	public delegate void OnRequest<T> (ref T inT);
	public delegate void OnRequest<T, U> (ref T inT, U inU);

	public event OnAction HandleNavAgentReset;

	/// <summary>
	/// The stuck flag comes back as the caller set it unless a subscriber changes it.
	/// </summary>
	public event OnRequest<bool> HandleIsStuckRequest;

	public event OnAction<float> HandlePitch;
	public event OnAction<float> HandleYaw;
	public event OnAction<float, float> HandlePitchLimits;
	public event OnAction<int> HandleTeamId;
	public event OnAction<NoFPSActorNav.AvoidancePriority> HandleAvoidancePriority;
	public event OnAction<NoFPSItem> HandleActiveItem;
	public event OnAction<NoFPSProjectilesPhysics.HitInfo> HandleProjectileHit;
	public event OnAction<Vector3> HandleMove;
	public event OnAction<Vector3> HandleNavAgentPos;
	public event OnAction<Vector3, float, float> HandleNavAgentGoal;
	public event OnAction<Vector3> HandleReleaseTransPos;
	public event OnAction<Vector3, float> HandleAimAt;

	/// <summary>
	/// Request events: the caller sets a default first; for example, a speed initialised to 0 stays
	/// 0 when nothing subscribes to HandleMaxSpeedRequest.
	/// </summary>
	public event OnRequest<float> HandleMaxSpeedRequest;
	public event OnRequest<int> HandleTeamIdRequest;
	public event OnRequest<NoFPSActorAim.Info> HandleAimInfoRequest;
	public event OnRequest<NoFPSActorNav.Info> HandleNavInfoRequest;
	public event OnRequest<NoFPSActorPhysics.Info> HandlePhysicsInfoRequest;
	public event OnRequest<NoFPSItem> HandleActiveItemRequest;
	public event OnRequest<Transform> HandleAimTransformRequest;
	public event OnRequest<Vector3> HandleLocalVelocityRequest;
	public event OnRequest<Vector3> HandleYawLocalPosRequest;
	public event OnRequest<Vector3, Vector3> HandleMoveInputRequest;

	/// <summary>
	/// Checking for null makes firing without subscribers a no-op instead of a
	/// NullReferenceException.
	/// </summary>
	public void FireActiveItem (NoFPSItem inItem) {
		if (HandleActiveItem != null)
			HandleActiveItem (inItem);
	}
	/// <summary>
	/// The multiplier defaults to 1, so a plain call passes 1 along to subscribers.
	/// </summary>
	public void FireAimAt (Vector3 inPos, float inMaxPitchYawSpeedMultiplier=1f) {
		if (HandleAimAt != null) {
			HandleAimAt (inPos, inMaxPitchYawSpeedMultiplier);
		}
	}
	public void FireAvoidancePriority (NoFPSActorNav.AvoidancePriority inPriority) {
		if (HandleAvoidancePriority != null) {
			HandleAvoidancePriority (inPriority);
		}
	}
	/// <summary>
	/// NoFPSAI.SetState passes Vector2.zero here, which converts implicitly to Vector3.zero before
	/// any state is switched.
	/// </summary>
	public void FireMove (Vector3 inInput) {
		if (HandleMove != null)
			HandleMove (inInput);
	}
	/// <summary>
	/// Position, speed and acceleration reach subscribers unchanged; their meaning is set by
	/// whoever handles HandleNavAgentGoal.
	/// </summary>
	public void FireNavAgentGoal (Vector3 inPos, float inSpeed, float inAccel) {
		if (HandleNavAgentGoal != null)
			HandleNavAgentGoal (inPos, inSpeed, inAccel);
	}
	public void FireNavAgentPos (Vector3 inPos) {
		if (HandleNavAgentPos != null)
			HandleNavAgentPos (inPos);
	}
	public void FireNavAgentReset () {
		if (HandleNavAgentReset != null) {
			HandleNavAgentReset ();
		}
	}
	public void FirePitch (float inAngle) {
		if (HandlePitch != null) {
			HandlePitch (inAngle);
		}
	}
	public void FirePitchLimits (float inDown, float inUp) {
		if (HandlePitchLimits != null) {
			HandlePitchLimits (inDown, inUp);
		}
	}
	public void FireProjectileHit (NoFPSProjectilesPhysics.HitInfo inInfo) {
		if (HandleProjectileHit != null) {
			HandleProjectileHit (inInfo);
		}
	}
	public void FireReleaseTransPos (Vector3 inPos) {
		if (HandleReleaseTransPos != null) {
			HandleReleaseTransPos (inPos);
		}
	}
	public void FireTeamId (int inTeamId) {
		if (HandleTeamId != null) {
			HandleTeamId (inTeamId);
		}
	}
	public void FireYaw (float inAngle) {
		if (HandleYaw != null) {
			HandleYaw (inAngle);
		}
	}
	/// <summary>
	/// A subscriber may replace the item; with none, the caller's item is left as passed.
	/// </summary>
	public void RequestActiveItem(ref NoFPSItem inItem) {
		if (HandleActiveItemRequest != null) {
			HandleActiveItemRequest (ref inItem);
		}
	}
	public void RequestAimInfo (ref NoFPSActorAim.Info inInfo) {
		if (HandleAimInfoRequest != null) {
			HandleAimInfoRequest (ref inInfo);
		}
	}
	public void RequestAimTransform (ref Transform inTrans) {
		if (HandleAimTransformRequest != null) {
			HandleAimTransformRequest (ref inTrans);
		}
	}
	public void RequestIsStuck (ref bool inIsNavStuck) {
		if (HandleIsStuckRequest != null) {
			HandleIsStuckRequest (ref inIsNavStuck);
		}
	}
	public void RequestLocalVel (ref Vector3 inVel) {
		if (HandleLocalVelocityRequest != null) {
			HandleLocalVelocityRequest (ref inVel);
		}
	}
	/// <summary>
	/// Only inInput is written back; inGoalPos goes to subscribers by value as the target they
	/// compute input for.
	/// </summary>
	public void RequestMoveInput (ref Vector3 inInput, Vector3 inGoalPos) {
		if (HandleMoveInputRequest != null) {
			HandleMoveInputRequest (ref inInput, inGoalPos);
		}
	}
	/// <summary>
	/// Handlers fill the caller's info variable in place; with several handlers, later ones see and
	/// may overwrite earlier writes.
	/// </summary>
	public void RequestNavInfo (ref NoFPSActorNav.Info inInfo) {
		if (HandleNavInfoRequest != null) {
			HandleNavInfoRequest (ref inInfo);
		}
	}
	public void RequestPhysicsInfo (ref NoFPSActorPhysics.Info inInfo) {
		if (HandlePhysicsInfoRequest != null) {
			HandlePhysicsInfoRequest (ref inInfo);
		}
	}
	public void RequestMaxSpeed (ref float inMaxSpeed) {
		if (HandleMaxSpeedRequest != null) {
			HandleMaxSpeedRequest (ref inMaxSpeed);
		}
	}
	public void RequestTeamId (ref int inTeamId) {
		if (HandleTeamIdRequest != null) {
			HandleTeamIdRequest (ref inTeamId);
		}
	}
	public void RequestYawLocalPos (ref Vector3 inPos) {
		if (HandleYawLocalPosRequest != null) {
			HandleYawLocalPosRequest (ref inPos);
		}
	}
}
