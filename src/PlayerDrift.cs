/*
 * Scores drifting. Hitting a drift item starts a drift, and while it lasts every 2.5 units
 * travelled awards points scaled by a multiplier. That multiplier rises by one per boost, up to 9.
 * The component tracks position through HandleTransformUpdated and asks the Player for the current
 * section to report the drift direction. The drift ends when that section is neutral or when the
 * player turns. For 0.2 seconds after a drift starts, turns do not stop it.
 */
using UnityEngine;
using System.Collections;

public class PlayerDrift : MonoBehaviour {

	private const float kPointDis = 2.5f;
	public Material[] mPointMaterials;
	public ParticleSystem mPointParticles;
	public ParticleSystemRenderer mPointParticleRenderer;

	public ParticleSystem mBoostParticles;
	public ParticleSystem mDriftParticls;

    private bool mIsTurnStopAllowed;
	private bool mIsDrifting;
	/// <summary>
	/// Distance travelled since the last drift point was awarded.
	/// </summary>
	private float mDis;
	private int mMultiplier;
	private Player mPlayer;
	private Vector3 mLastPos;
	private WaitForSeconds mTurnStopWait;

	private void Awake () {
		mMultiplier = 1;
        mIsTurnStopAllowed = true;
        mTurnStopWait = new WaitForSeconds(0.2f);

		mPlayer = GetComponent<Player>();
        mPlayer.HandleHitItem += OnHitItem;
		mPlayer.HandleTurnLeft += OnTurn;
		mPlayer.HandleTurnRight += OnTurn;
		mPlayer.HandleTransformUpdated += OnTransformUpdated;
		mPlayer.HandleBoost += OnBoost;
	}

	private void AddPoints () {
		// With multiplier 3 this adds 300 points and plays the sound at pitch 1.6.
		Game.sInstance.FireAddPoints(100 * mMultiplier);
		mPointParticles.Emit(1);
		NoSound.sInstance.Play("Point", 1f + mMultiplier * 0.2f);
	}

    private IEnumerator DelayTurnStop () {
        mIsTurnStopAllowed = false;
        yield return mTurnStopWait;
        mIsTurnStopAllowed = true;
    }

	private void OnBoost () {
		mMultiplier++;
		if (mMultiplier > 9) {
			mMultiplier = 9;
		}
		// The multiplier stays within 1 to 9, so indices 0 to 8 are used and mPointMaterials needs
		// at least nine entries.
		mPointParticleRenderer.material = mPointMaterials[mMultiplier - 1];
		mBoostParticles.Play();
	}

    private void OnHitItem (Item inItem) {
		if (!inItem.mIsVehicleDrift) {
			return;
		}

		NoSound.sInstance.Play("Drift");
		mIsDrifting = true;
		mPlayer.FireDrift(true);
		mDriftParticls.Play();
		AddPoints();
        StartCoroutine(DelayTurnStop());
    }

	private void OnTransformUpdated (Vector3 inT, Quaternion inU) {
		if (mIsDrifting) {
			// mLastPos is refreshed on every call, even when not drifting, so the first drifting
			// step measures only the distance since the previous update.
			mDis += Vector3.Distance(inT, mLastPos);
			if (mDis > kPointDis) {
				// Subtracting instead of resetting keeps the remainder: at 2.7 units one point is
				// added and 0.2 carries over. At most one point is added per update.
				mDis -= kPointDis;
				AddPoints();
			}

			Section section = null;
			mPlayer.RequestSection(ref section);
			if (section != null) {
                mPlayer.FireDriftDir(section.mDir);

				if (section.mDir == Section.Dir.kNeutral) 
				{
		            StopDrifting();
				}

			}
		}
		mLastPos = inT;
	}

	private void OnTurn () {
        // Turns made within 0.2 seconds of a drift starting leave the drift running.
        if (mIsTurnStopAllowed) {
            StopDrifting();
        }
	}

	private void StopDrifting () {
		if (mIsDrifting) {
            mIsDrifting = false;
			mDis = 0f;
			mPlayer.FireDrift(false);
			mPlayer.FireDriftDir(Section.Dir.kNeutral);
		}
	}

}
