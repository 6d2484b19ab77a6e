/*
 * Gives an actor a two-stage aim rig. It has a yaw pivot turned about its own up axis, and a pitch
 * pivot raised by mOffset whose rotation is rebuilt from the yaw rotation plus an accumulated
 * pitch angle. All work arrives through the NoFPSActor events hooked in Awake, so the component is
 * disabled and has no per-frame loop. Manual turns and auto-aim both go through OnYaw and OnPitch,
 * which cap each step at the max rate times Time.deltaTime. Auto-aim points two helper transforms
 * at a target to measure the signed angles still to turn, then feeds them into those same methods.
 */
using UnityEngine;

public class NoFPSActorAim : MonoBehaviour
{
	/// <summary>
	/// Snapshot filled by OnInfoRequest; the auto-aim diffs are unsigned degrees measured in the
	/// last UpdateAutoAim call.
	/// </summary>
	public struct Info
	{
		public float mNormalizedPitch;

		public float mNormalizedPitchInLimits;

		public float mAutoAimYawDiff;

		public float mAutoAimPitchDiff;

		public Vector3 mAutoAimPos;

		public Vector3 mAimPos;

		public Quaternion mAimRot;

		public Quaternion mYawRot;
	}

	private float mAutoAimMaxSpeedMultiplier;

	private float mAutoAimPitchDiff;

	private float mAutoAimYawDiff;

	private NoFPSActor mActor;

	/// <summary>
	/// Helper pivots that UpdateAutoAim points at the target to measure the turn needed; the pitch
	/// helper is parented under the yaw helper.
	/// </summary>
	private Transform mAutoAimYawTrans;

	private Transform mAutoAimPitchTrans;

	private Transform mPitchTrans;

	public float mMaxPitchRate = 300f;

	public float mMaxYawRate = 500f;

	public float mOffset = 1f;

	/// <summary>
	/// Accumulated pitch in degrees; negative tilts the pitch pivot up, positive down, and it is
	/// kept between mPitchUpLimit and mPitchDownLimit.
	/// </summary>
	private float mPitchAngle;

	private float mPitchDownLimit = 90f;

	private float mPitchUpLimit = -90f;

	private Transform mYawTrans;

	private Vector3 mAutoAimPos;

	private void Awake()
	{
		mAutoAimMaxSpeedMultiplier = 1f;
		GameObject go = new GameObject("Yaw");
		mYawTrans = go.transform;
		NoUtil.Parent(transform, mYawTrans, true);
		go.transform.parent = transform;
		go = new GameObject("Pitch");
		mPitchTrans = go.transform;
		NoUtil.Parent(mYawTrans, mPitchTrans, true);
		mPitchTrans.Translate(mYawTrans.up * mOffset);
		go = new GameObject("AutoAimYaw");
		mAutoAimYawTrans = go.transform;
		mAutoAimYawTrans.position = mYawTrans.position;
		mAutoAimYawTrans.rotation = mYawTrans.rotation;
		mAutoAimYawTrans.parent = mYawTrans.parent;
		go = new GameObject("AutoAimPitch");
		mAutoAimPitchTrans = go.transform;
		mAutoAimPitchTrans.position = mPitchTrans.position;
		mAutoAimPitchTrans.rotation = mPitchTrans.rotation;
		mAutoAimPitchTrans.parent = mAutoAimYawTrans;
		mActor = GetComponent<NoFPSActor>();
		mActor.HandleAimAt += OnAimAt;
		mActor.HandleAimInfoRequest += OnInfoRequest;
		mActor.HandlePitch += OnPitch;
		mActor.HandleYaw += OnYaw;
		mActor.HandleYawLocalPosRequest += OnYawLocalPosRequest;
		mActor.HandleLocalVelocityRequest += OnLocalVelRequest;
		mActor.HandlePitchLimits += OnPitchLimits;
		mActor.HandleAimTransformRequest += OnAimTransformRequest;
		// The handlers are reached through the actor's delegates, so they still run while the
		// component is disabled.
		enabled = false;
	}

	private void OnAimAt(Vector3 inPos, float inMaxSpeedMultiplier)
	{
		mAutoAimPos = inPos;
		// Clamping to 0..1 means auto-aim can only slow the normal turn rates; each call makes one
		// rate-limited step toward inPos.
		mAutoAimMaxSpeedMultiplier = Mathf.Clamp(inMaxSpeedMultiplier, 0f, 1f);
		UpdateAutoAim();
	}

	private void OnAimTransformRequest(ref Transform inT)
	{
		inT = mPitchTrans;
	}

	private void OnDrawGizmos()
	{
		if (mPitchTrans != null)
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(mPitchTrans.position, 0.25f);
			Gizmos.DrawLine(mPitchTrans.position, mPitchTrans.position + mPitchTrans.forward);
		}
	}

	private void OnInfoRequest(ref Info inT)
	{
		inT.mAimPos = mPitchTrans.position;
		inT.mAimRot = mPitchTrans.rotation;
		inT.mYawRot = mYawTrans.rotation;
		inT.mAutoAimPos = mAutoAimPos;
		inT.mAutoAimPitchDiff = mAutoAimPitchDiff;
		inT.mAutoAimYawDiff = mAutoAimYawDiff;
		// Both branches map the up limit to 1 and the down limit to 0; with the default ±90
		// limits, -45 gives (45+90)/180 = 0.75 and 45 gives (90-45)/180 = 0.25.
		float pitchRange = Mathf.Abs(mPitchUpLimit) + mPitchDownLimit;
		if (mPitchAngle < 0f)
		{
			inT.mNormalizedPitchInLimits = (Mathf.Abs(mPitchAngle) + mPitchDownLimit) / pitchRange;
		}
		else
		{
			inT.mNormalizedPitchInLimits = (mPitchDownLimit - mPitchAngle) / pitchRange;
		}
		// Unlike the value above, this ignores the limits: level is 0.5, -90 maps to 1 and 90 to
		// 0.
		if (mPitchAngle < 0f)
		{
			inT.mNormalizedPitch = Mathf.Lerp(0.5f, 1f, Mathf.Abs(mPitchAngle) / 90f);
		}
		else
		{
			inT.mNormalizedPitch = Mathf.Lerp(0.5f, 0f, mPitchAngle / 90f);
		}
	}

	private void OnLocalVelRequest(ref Vector3 inVel)
	{
		inVel = mYawTrans.InverseTransformVector(inVel);
	}

	private void OnPitch(float inDeltaAngle)
	{
		// Caps the step per frame, e.g. 300 degrees per second with a 0.02 s frame allows at most
		// 6 degrees.
		float maxStep = mMaxPitchRate * Time.deltaTime;
		inDeltaAngle = Mathf.Clamp(inDeltaAngle, -maxStep, maxStep);
		mPitchAngle += inDeltaAngle;
		mPitchAngle = Mathf.Clamp(mPitchAngle, mPitchUpLimit, mPitchDownLimit);
		// Starting from the yaw rotation each time keeps the pitch pivot on the yaw heading, with
		// only mPitchAngle about its local X axis added.
		mPitchTrans.rotation = mYawTrans.rotation;
		mPitchTrans.Rotate(mPitchAngle, 0f, 0f, Space.Self);
	}

	private void OnPitch(float inDeltaAngle, float inMaxSpeedMultiplier)
	{
		// Same as the single-argument form, but the cap is scaled; a multiplier of 0 freezes
		// pitch.
		float maxStep = mMaxPitchRate * Time.deltaTime * inMaxSpeedMultiplier;
		inDeltaAngle = Mathf.Clamp(inDeltaAngle, -maxStep, maxStep);
		mPitchAngle += inDeltaAngle;
		mPitchAngle = Mathf.Clamp(mPitchAngle, mPitchUpLimit, mPitchDownLimit);
		mPitchTrans.rotation = mYawTrans.rotation;
		mPitchTrans.Rotate(mPitchAngle, 0f, 0f, Space.Self);
	}

	/// <summary>
	/// Takes the down limit first and the up limit second; the current angle is pulled inside the
	/// new limits and OnPitch(0) reapplies the rotation without moving it further.
	/// </summary>
	private void OnPitchLimits(float inDown, float inUp)
	{
		mPitchUpLimit = inUp;
		mPitchDownLimit = inDown;
		if (mPitchAngle < mPitchUpLimit)
		{
			mPitchAngle = mPitchUpLimit;
		}
		else if (mPitchAngle > mPitchDownLimit)
		{
			mPitchAngle = mPitchDownLimit;
		}
		OnPitch(0f);
	}

	private void OnYaw(float inDeltaAngle)
	{
		float maxStep = mMaxYawRate * Time.deltaTime;
		inDeltaAngle = Mathf.Clamp(inDeltaAngle, -maxStep, maxStep);
		// Turns about the yaw pivot's own up axis; at 500 degrees per second and 0.02 s the step
		// is at most 10 degrees.
		mYawTrans.Rotate(0f, inDeltaAngle, 0f);
	}

	private void OnYaw(float inAngle, float inMaxSpeedMultiplier)
	{
		float maxStep = mMaxYawRate * Time.deltaTime * inMaxSpeedMultiplier;
		inAngle = Mathf.Clamp(inAngle, -maxStep, maxStep);
		mYawTrans.Rotate(0f, inAngle, 0f);
	}

	private void OnYawLocalPosRequest(ref Vector3 inT)
	{
		// Turns a world point into yaw-local coordinates, so x is to the right and z is ahead of
		// where the actor faces.
		inT = mYawTrans.InverseTransformPoint(inT);
	}

	private void UpdateAutoAim()
	{
		mAutoAimYawTrans.rotation = mYawTrans.rotation;
		mAutoAimPitchTrans.rotation = mPitchTrans.rotation;
		// Flattening the target to the helper's height makes the yaw helper turn only about the
		// vertical.
		Vector3 position = mAutoAimPos;
		position.y = mAutoAimYawTrans.position.y;
		mAutoAimYawTrans.LookAt(position, mYawTrans.up);
		float yawDiff = Vector3.Angle(mYawTrans.rotation * Vector3.forward, mAutoAimYawTrans.rotation * Vector3.forward);
		mAutoAimYawDiff = yawDiff;
		// Vector3.Angle is unsigned, so a target left of the yaw pivot's right axis makes the step
		// negative.
		if (Vector3.Dot(mAutoAimYawTrans.forward, mYawTrans.right) < 0f)
		{
			yawDiff *= -1f;
		}
		OnYaw(yawDiff, mAutoAimMaxSpeedMultiplier);
		// The pitch helper looks at the real target, height included.
		mAutoAimPitchTrans.LookAt(mAutoAimPos, mYawTrans.up);
		mAutoAimYawTrans.rotation = mYawTrans.rotation;
		float pitchDiff = Vector3.Angle(mPitchTrans.rotation * Vector3.forward, mAutoAimPitchTrans.rotation * Vector3.forward);
		mAutoAimPitchDiff = pitchDiff;
		// A target above the pitch pivot gives a negative step, since negative pitch looks up.
		if (Vector3.Dot(mAutoAimPitchTrans.forward, mPitchTrans.up) > 0f)
		{
			pitchDiff *= -1f;
		}
		OnPitch(pitchDiff, mAutoAimMaxSpeedMultiplier);
	}
}
