using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Small helpers shared by the game's scripts: scenes, device defaults, camera sizing, shakes and
/// vector maths.
/// </summary>
public static class NoUtil
{
	public static void LoadScene(string inName)
	{
		SceneManager.LoadScene(inName);
	}

	/// <summary>
	/// Frees what the last scene left behind before the next one loads.
	/// </summary>
	public static void Cleanup()
	{
		System.GC.Collect();
	}

	/// <summary>
	/// Runs at the given frame rate and keeps the screen from sleeping.
	/// </summary>
	public static void MobileDefaults(int inFrameRate)
	{
		Application.targetFrameRate = inFrameRate;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// The orthographic size that shows the same width on any screen as inRefSize does at
	/// inRefAspect.
	/// </summary>
	public static float GetOrthoCamSizeForConstantWidth(float inRefAspect, float inRefSize, float inAspect)
	{
		return inRefSize * inRefAspect / inAspect;
	}

	/// <summary>
	/// Puts the transform at inBasePos plus a random offset of up to inX, inY, inZ per axis that
	/// shrinks as inT goes from 0 to 1; at 1 it is exactly at inBasePos.
	/// </summary>
	public static void Shake(float inX, float inY, float inZ, float inT, Transform inTransform, Vector3 inBasePos, Space inSpace)
	{
		float amount = 1.0f - Mathf.Clamp01(inT);
		Vector3 pos = inBasePos;
		pos.x += Random.Range(-inX, inX) * amount;
		pos.y += Random.Range(-inY, inY) * amount;
		pos.z += Random.Range(-inZ, inZ) * amount;

		if (inSpace == Space.Self)
		{
			inTransform.localPosition = pos;
		}
		else
		{
			inTransform.position = pos;
		}
	}

	/// <summary>
	/// The vector turned by inAngle degrees about inAxis.
	/// </summary>
	public static Vector3 RotateVector(float inAngle, Vector3 inVector, Vector3 inAxis)
	{
		return Quaternion.AngleAxis(inAngle, inAxis) * inVector;
	}

	/// <summary>
	/// Uniform Catmull-Rom spline through inP1 (t = 0) and inP2 (t = 1), shaped by inP0 and inP3.
	/// </summary>
	public static Vector3 GetCatmullRomPoint(Vector3 inP0, Vector3 inP1, Vector3 inP2, Vector3 inP3, float inT)
	{
		float t2 = inT * inT;
		float t3 = t2 * inT;
		return 0.5f * ((2.0f * inP1)
			+ (inP2 - inP0) * inT
			+ (2.0f * inP0 - 5.0f * inP1 + 4.0f * inP2 - inP3) * t2
			+ (3.0f * inP1 - inP0 - 3.0f * inP2 + inP3) * t3);
	}
}
