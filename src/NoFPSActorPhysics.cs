/*
 * Moves the actor as a non-kinematic, rotation-locked Rigidbody with its own gravity and a
 * frictionless capsule. A ManualUpdate registered with NoUpdate at a 0.0333 s interval raycasts
 * for ground and turns the clamped move input into a target velocity along the ground, relative to
 * the aim yaw. It also damps uphill input and caches an Info snapshot. FixedUpdate applies that
 * velocity as a velocity change, adds sliding on steep slopes and lifts the body if it sank below
 * the ground point; when airborne it applies gravity instead. Info requests return the cached
 * snapshot, so they lag the physics by up to one ManualUpdate.
 */
using UnityEngine;

public class NoFPSActorPhysics : MonoBehaviour
{
	public struct Info
	{
		public bool mIsGrounded;

		public float mMaxSpeed;

		public float mNormalizedSpeed;

		public float mSpeed;

		public Vector3 mVelocity;

		public Vector3 mNormalizedLocalVelocity;

		public Vector3 mGroundNormal;

		public Vector3 mPos;
	}

	/// <summary>
	/// The ray runs from 1 m above the pivot down to the pivot itself, so an actor even slightly
	/// above ground reads as airborne.
	/// </summary>
	private const float kGroundRayHeight = 1f;

	private const float kGroundRayLength = 1f;

	private const float kGroundPushOutMultiplier = 7.5f;

	/// <summary>
	/// Slope, as a fraction of 90 degrees, above which the actor slides; 0.75 is 67.5 degrees.
	/// </summary>
	private const float kMaxSlope = 0.75f;

	public LayerMask mGroundLayer;

	public float mGravity = -9.8f;

	public float mMaxSpeed = 5f;

	public PhysicMaterial mPhysicMat;

	public float mVelGoalTransitionSpeed = 10f;

	private bool mIsGrounded;

	private Info mInfo;

	private NoFPSActorAim.Info mAimInfo;

	private NoFPSActor mActor;

	/// <summary>
	/// Slope value at the last slide-speed rescale; FixedUpdate compares against it to detect a
	/// change of slope.
	/// </summary>
	private float mLastSlopeAngleNormalized;

	private float mSlopeAngleNormalized;

	private float mSlopeSlideSpeed;

	private RaycastHit mHit;

	private Rigidbody mRigidbody;

	private Vector3 mForward;

	private Vector3 mInputVelocity;

	private Vector3 mGroundNormal;

	private Vector3 mGroundDownSlopeNormal;

	private Vector3 mGroundPos;

	private Transform mHitboxTransform;

	private Vector3 mInput;

	private void Awake()
	{
		mActor = GetComponent<NoFPSActor>();
		mActor.HandleMove += OnMove;
		mActor.HandlePhysicsInfoRequest += OnInfoRequest;
		mActor.HandleMaxSpeedRequest += OnSpeedsRequest;
		mRigidbody = GetComponent<Rigidbody>();
		mRigidbody.isKinematic = false;
		mRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		mRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		mRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		// Gravity is off because FixedUpdate applies it only when not grounded.
		mRigidbody.useGravity = false;
		GameObject go = new GameObject("Col");
		go.transform.SetParent(transform, false);
		CapsuleCollider capsuleCollider = go.AddComponent<CapsuleCollider>();
		capsuleCollider.height = 1f;
		capsuleCollider.radius = 0.5f;
		// With height 1 and radius 0.5 the capsule is a sphere spanning 0.75 to 1.75 m above the
		// pivot.
		capsuleCollider.center = new Vector3(0f, 1.25f, 0f);
		mPhysicMat.dynamicFriction = 0f;
		mPhysicMat.staticFriction = 0f;
		// Zero friction with Minimum combine makes every contact frictionless, so only the
		// velocity set in FixedUpdate moves the actor.
		mPhysicMat.frictionCombine = PhysicMaterialCombine.Minimum;
		capsuleCollider.material = mPhysicMat;
		NoUpdate.Instance().AddUpdate(0.0333f, ManualUpdate);
		NoFPSOrigin.HandleOriginShift += OnOriginShift;
	}

	private void FixedUpdate()
	{
		if (mIsGrounded)
		{
			Vector3 velocity = mInputVelocity;
			if (mSlopeAngleNormalized > kMaxSlope)
			{
				// Gravity scaled by how far past the limit the slope is, e.g. a slope of 0.875
				// gives factor 0.5, about 4.9 m/s² with the default gravity.
				mSlopeSlideSpeed += -mGravity * Time.fixedDeltaTime * ((mSlopeAngleNormalized - kMaxSlope) / 0.25f);
				// When the slope value changes, the built-up slide speed is scaled once by the new
				// value.
				if (mLastSlopeAngleNormalized != mSlopeAngleNormalized)
				{
					mSlopeSlideSpeed *= mSlopeAngleNormalized;
					mLastSlopeAngleNormalized = mSlopeAngleNormalized;
				}
				velocity += mGroundDownSlopeNormal * mSlopeSlideSpeed;
			}
			else
			{
				mSlopeSlideSpeed = 0f;
			}
			// Applying the difference as VelocityChange sets the body's velocity to the target in
			// one step, regardless of mass.
			mRigidbody.AddForce(velocity - mRigidbody.velocity, ForceMode.VelocityChange);
			if (transform.position.y < mGroundPos.y)
			{
				Vector3 pos = transform.position;
				// Raises the body by part of the sink depth, e.g. 0.1 m deep with 0.02 s steps
				// gives 0.1*7.5*0.02 - 0.001 = 0.014 m.
				pos.y += (mGroundPos.y - transform.position.y) * kGroundPushOutMultiplier * Time.fixedDeltaTime - 0.001f;
				mRigidbody.MovePosition(pos);
			}
		}
		else
		{
			mRigidbody.AddForce(0f, mGravity, 0f, ForceMode.Acceleration);
		}
	}

	private void ManualUpdate()
	{
		mActor.RequestAimInfo(ref mAimInfo);
		if (Physics.Raycast(transform.position + transform.up * kGroundRayHeight, -transform.up, out mHit, kGroundRayLength, mGroundLayer, QueryTriggerInteraction.Ignore))
		{
			mIsGrounded = true;
			mGroundNormal = mHit.normal;
			// Crossing the yaw's right axis with the ground normal gives a forward that lies along
			// the slope.
			mForward = Vector3.Cross(mAimInfo.mYawRot * Vector3.right, mGroundNormal);
			mGroundPos = mHit.point;
		}
		else
		{
			mIsGrounded = false;
			mGroundNormal = Vector3.up;
			mForward = mAimInfo.mYawRot * Vector3.forward;
		}
		if (mIsGrounded)
		{
			// Slope as a fraction of 90 degrees, e.g. 30 degrees gives about 0.33.
			mSlopeAngleNormalized = Mathf.Clamp(Vector3.Angle(mGroundNormal, Vector3.up) / 90f, 0f, 1f);
			mInputVelocity.x = mInput.x;
			mInputVelocity.y = 0f;
			mInputVelocity.z = mInput.z;
			// Input x and z become a velocity in a frame facing mForward with the ground normal as
			// up, scaled by mMaxSpeed.
			mInputVelocity = Quaternion.LookRotation(mForward, mGroundNormal) * mInputVelocity * mMaxSpeed;
			// Eases from the current velocity toward that goal; with the default 10 and a 0.02 s
			// fixed step it moves 20% of the way.
			mInputVelocity = Vector3.Lerp(mRigidbody.velocity, mInputVelocity, mVelGoalTransitionSpeed * Time.fixedDeltaTime);
			mGroundDownSlopeNormal = NoUtil.GetGroundDownSlopeNormal(mGroundNormal);
			// uphill is 1 when moving straight uphill and 0 at 90 degrees off it; uphill input is
			// cut by uphill * slope, so a vertical climb is stopped.
			float uphill = Mathf.Clamp(1f - Vector3.Angle(-mGroundDownSlopeNormal, mInputVelocity.normalized) / 90f, -1f, 1f);
			if (uphill > 0f)
			{
				mInputVelocity *= 1f - uphill * mSlopeAngleNormalized;
			}
		}
		mInfo.mIsGrounded = mIsGrounded;
		mInfo.mGroundNormal = mGroundNormal;
		mInfo.mSpeed = mRigidbody.velocity.magnitude;
		mInfo.mNormalizedSpeed = Mathf.Clamp(mInfo.mSpeed / mMaxSpeed, 0f, 1f);
		mInfo.mPos = transform.position;
		mInfo.mVelocity = mRigidbody.velocity;
		// Converted in place by the actor's local-velocity request, then each axis is divided by
		// mMaxSpeed and clamped to -1..1.
		mInfo.mNormalizedLocalVelocity = mRigidbody.velocity;
		mActor.RequestLocalVel(ref mInfo.mNormalizedLocalVelocity);
		mInfo.mNormalizedLocalVelocity.x = Mathf.Clamp(mInfo.mNormalizedLocalVelocity.x / mMaxSpeed, -1f, 1f);
		mInfo.mNormalizedLocalVelocity.y = Mathf.Clamp(mInfo.mNormalizedLocalVelocity.y / mMaxSpeed, -1f, 1f);
		mInfo.mNormalizedLocalVelocity.z = Mathf.Clamp(mInfo.mNormalizedLocalVelocity.z / mMaxSpeed, -1f, 1f);
	}

	private void OnDestroy()
	{
		// Unhooks the static event so the destroyed component is no longer called.
		NoFPSOrigin.HandleOriginShift -= OnOriginShift;
	}

	private void OnOriginShift(Vector3 inT)
	{
		// Moves the body by the shift vector that NoFPSOrigin passes in.
		transform.position += inT;
	}

	private void OnMove(Vector3 inInput)
	{
		// Each axis is clamped to -1..1; y is stored, but ManualUpdate reads only x and z.
		inInput.x = Mathf.Clamp(inInput.x, -1f, 1f);
		inInput.y = Mathf.Clamp(inInput.y, -1f, 1f);
		inInput.z = Mathf.Clamp(inInput.z, -1f, 1f);
		mInput = inInput;
	}

	private void OnSpeedsRequest(ref float inT)
	{
		inT = mMaxSpeed;
	}

	private void OnInfoRequest(ref Info inInfo)
	{
		// Copies the cached snapshot plus the current mMaxSpeed.
		inInfo.mMaxSpeed = mMaxSpeed;
		inInfo.mIsGrounded = mInfo.mIsGrounded;
		inInfo.mGroundNormal = mInfo.mGroundNormal;
		inInfo.mSpeed = mInfo.mSpeed;
		inInfo.mNormalizedSpeed = mInfo.mNormalizedSpeed;
		inInfo.mVelocity = mInfo.mVelocity;
		inInfo.mPos = mInfo.mPos;
		inInfo.mNormalizedLocalVelocity = mInfo.mNormalizedLocalVelocity;
	}
}
