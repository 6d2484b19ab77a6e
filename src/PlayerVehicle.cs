using UnityEngine;

/// <summary>
/// Joins the player to the vehicle it drives: each pose the player reaches is passed on to the
/// vehicle with the drift direction, then the vehicle's own pose is reported; a death is passed on
/// too.
/// </summary>
public class PlayerVehicle : MonoBehaviour
{
	Player mPlayer;
	Vehicle mVehicle;
	Section.Dir mDriftDir;

	void Awake()
	{
		mPlayer = GetComponent<Player>();
		mPlayer.HandleVehicleChanged += OnVehicleChanged;
		mPlayer.HandleDriftDir += OnDriftDir;
		mPlayer.HandleTransformUpdated += OnTransformUpdated;
		mPlayer.HandleDeath += OnDeath;
	}

	void OnDeath(Vector3 inVelocity)
	{
		if (mVehicle != null)
		{
			mVehicle.FireDeath(inVelocity);
		}
	}

	void OnDriftDir(Section.Dir inDir)
	{
		mDriftDir = inDir;
	}

	void OnTransformUpdated(Vector3 inPos, Quaternion inRot)
	{
		if (mVehicle == null)
		{
			return;
		}

		mVehicle.FireUpdateTransform(inPos, inRot, mDriftDir);
		mPlayer.FireVehicleTransformUpdated(mVehicle.transform.position, mVehicle.transform.rotation);
	}

	void OnVehicleChanged(Vehicle inVehicle)
	{
		mVehicle = inVehicle;
	}
}
