using UnityEngine;

/// <summary>
/// Holds inputs and outputs of one aiming solve; set weapon, projectile and target info first, then
/// call CalculateSolution and read mAimPos.
/// </summary>
[System.Serializable]
public struct NoFPSProjectileTargetSolution
{
	public Quaternion mProjectileReleaseRot;

	public Vector3 mAimPos;
	public Vector3 mTargetPos;
	public Vector3 mTargetVel;
	public Vector3 mPredictedProjectilePos;
	public Vector3 mProjectileReleasePos;
	public Vector3 mProjectileReleaseVel;

	public float mProjectileGravity;
	public float mProjectileSpeed;
	public float mTargetSpeed;
	public float mZeroDis;
	
	/// <summary>
	/// Calculates the solution.
	/// </summary>
	/// <returns><c>true</c>, if solution was calculated, <c>false</c> otherwise.</returns>
	/// <param name="inIsZeroUsed">If set to <c>true</c> takes into account the zero offset [default is True]</param>
	public bool CalculateSolution(bool inIsZeroUsed = true)
	{
		float ZeroTOF = GetTimeOfFlight(
			mProjectileSpeed,
			mTargetPos - mProjectileReleasePos,
			mTargetVel - mProjectileReleaseVel
		);
		
		// A zero time of flight means no interception (or target at the release point); mAimPos is
		// left unchanged in that case.
		if (ZeroTOF == 0f)
		{
			return false;
		}
		
		float DisToTarget;
		Quaternion Rot;
		
		// Calculates the lead position on target in world space.
		Vector3 LeadPos = mTargetPos + mTargetVel * ZeroTOF;
		
		// Calculates the distance at which the weapon should be zero'd ie: sighted in.
		DisToTarget = Vector3.Distance(LeadPos, mProjectileReleasePos);
		
		// Calculates the rotation required for the projectile to be released towards the lead position.
		Quaternion LookRot = Quaternion.LookRotation(LeadPos - mProjectileReleasePos, mProjectileReleaseRot * Vector3.up);
		
		if (inIsZeroUsed == true)
		{
			// Creates a position along the forward vector of the ZeroDis that would be theoretically sighted in at (normal hip position).
			Vector3 ZeroPos = mProjectileReleasePos + LookRot * Vector3.forward * mZeroDis;
		
			// Calculates the drop offset from the zero position to the lead position.
			Vector3 ZeroOffset =
				(LookRot * Vector3.up) * -GetDrop(mZeroDis);
			
			// Calculates the Rot from shoulder to the world-space adjusted zero point.
			Rot = Quaternion.LookRotation(ZeroPos + ZeroOffset - mProjectileReleasePos);
		}
		else
		{
			Rot = Quaternion.LookRotation(Vector3.Normalize(LeadPos - mProjectileReleasePos));	
		}
		
		// Creates a new position along the forward direction of the projectile, that is the distance from the shoulder to the lead position.
		Vector3 TempPos = mProjectileReleasePos + Rot * Vector3.forward * DisToTarget;
		
		// As we're calculating the projectile drop prediction and not the actual drop, use a velocity that uses gravity that has been scaled by the time it takes for the projectile to reach it's target.
		TempPos.y += GetDrop(DisToTarget);
		
		// Give the projectile it's original velocity.
		TempPos += mProjectileReleaseVel * ZeroTOF;
		
		// Store this value so we can use it to debug raycast prediction vs actual simulated position.
		mPredictedProjectilePos = TempPos;
		
		// Calculate the difference between the temporary position and the real lead position.
		Vector3 GunDiff = ( Quaternion.LookRotation(mTargetPos - mProjectileReleasePos) * (LeadPos - TempPos) );
		
		// Calculate the projectile drop over the x component of the travel distance.
		float Height = GunDiff.z / mProjectileSpeed;
		
		// Scales the vertical correction by flight time and gravity, so a longer flight gives a
		// larger height adjust.
		float GravityTime = ZeroTOF * mProjectileGravity;
		
		float HeightAdjust = Height * GravityTime;
		
		// Mirrors the predicted miss about the lead point: if the predicted point lands 2 units
		// below the lead, aim 2 units above it.
		mAimPos = LeadPos + (LeadPos - TempPos);
		
		// Add the height adjust.
		mAimPos.y += HeightAdjust;
		
		return true;
	}
	
	/// <summary>
	/// Gets the time of flight.
	/// </summary>
	/// <returns>The time of flight.</returns>
	/// <param name="shotSpeed">Shot speed.</param>
	/// <param name="targetRelativePosition">Target relative position</param>
	/// <param name="targetRelativeVelocity">Target relative velocity.</param>
	float GetTimeOfFlight(float shotSpeed, Vector3 targetRelativePosition, Vector3 targetRelativeVelocity)
	{
		// Get the sqrMagnitude of the target relative velocity
		float sqrVelocity = targetRelativeVelocity.sqrMagnitude;
		
		// If the targets relative velocity is less than a given threshold, return the distance of the target relative position divided the the shot speed.
		if (sqrVelocity < 0.001f)
		{
			// With shotSpeed of zero this divides by zero; callers must set a positive projectile
			// speed.
			return targetRelativePosition.magnitude / shotSpeed;
		}
		
		// Quadratic in t from |P + V t| = s t: (|V|^2 - s^2) t^2 + 2(V.P) t + |P|^2 = 0.
		float a = sqrVelocity - shotSpeed*shotSpeed;
		
		// handle similar velocities
		if (Mathf.Abs(a) < 0.001f)
		{
			// When target speed equals shot speed the t^2 term vanishes and the equation is
			// linear; a target moving away gives a negative t, clamped to zero.
			float t = -targetRelativePosition.sqrMagnitude/(2f*Vector3.Dot(targetRelativeVelocity, targetRelativePosition));
			return Mathf.Max(t, 0f); //don't shoot back in time
		}
		
		float b = 2f * Vector3.Dot(targetRelativeVelocity, targetRelativePosition);
		float c = targetRelativePosition.sqrMagnitude;
		float d = b*b - 4 * a * c;
		
		if (d > 0f)
		{
			float t1 = (-b + Mathf.Sqrt(d))/(2f * a);
			float t2 = (-b - Mathf.Sqrt(d))/(2f * a);
			// The smallest positive root is the earliest intercept; e.g. roots 2 and 5 give 2.
			if (t1 > 0f)
			{
				if (t2 > 0f)
				{
					return Mathf.Min(t1, t2); //both are positive
				}
				else
				{
					return t1; //only t1 is positive
				}
			}
			else
			{
				return Mathf.Max(t2, 0f); //don't shoot back in time
			}
		}
		else if (d < 0f)
		{
			// No real root, so the projectile can never catch the target; zero signals failure to
			// CalculateSolution.
			return 0f; //negative/imaginary, can't reach target (probably too far away)
		}
		else
		{
			return Mathf.Max((-b / (2f * a)), 0f); //don't shoot back in time
		}
	}
	
	/// <summary>
	/// Drop in metres after covering inDis at constant speed, ignoring drag: 100 m at 400 m/s with
	/// gravity 9.81 gives 0.5*9.81*0.25^2, about 0.31.
	/// </summary>
	float GetDrop(float inDis)
	{
		float lDropT = inDis / mProjectileSpeed;
		return 0.5f * mProjectileGravity * lDropT * lDropT;
	}
	
	public void SetWeaponInfo(Vector3 inProjectileReleasePos, Quaternion inProjectileReleaseRot, Vector3 inProjectileReleaseVel, float inZeroDis)
	{
		mProjectileReleasePos = inProjectileReleasePos;
		mProjectileReleaseRot = inProjectileReleaseRot;
		mProjectileReleaseVel = inProjectileReleaseVel;
		mZeroDis = inZeroDis;
	}
	
	public void SetProjectileInfo(float inGravity, float inSpeed){
		mProjectileGravity = inGravity;
		mProjectileSpeed = inSpeed;
	}
	
	public void SetTargetInfo(Vector3 inTargetPos, Vector3 inTargetVel, float inTargetSpeed)
	{
		mTargetPos = inTargetPos;
		mTargetVel = inTargetVel;
		mTargetSpeed = inTargetSpeed;
	}
}
