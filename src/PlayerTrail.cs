/*
 * Drives the player's trail renderer as a small state machine. A boost shows a boost trail that
 * fades over five seconds. A drift start grows a drift trail over half a second and then holds it.
 * A drift end fades that trail out over half a second. Update runs only while a mode is active,
 * and reaching kOff hides the trail and disables the component again. Boosts are ignored while a
 * drift trail is starting or being held.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour {

	public Material mBoostMat;
	public Material mDriftMat;

	private Color mBoostColor;
	private Color mDriftColor;
	private float mT;
	/// <summary>
	/// Starts at kOff, the enum's first value, since fields default to zero.
	/// </summary>
	private Mode mMode;
	private TrailRenderer mTrail;

	private void Awake () {
		// Copies are made so that changing the tint alpha leaves the shared material assets
		// untouched.
		mBoostMat = Instantiate(mBoostMat);
		mDriftMat = Instantiate(mDriftMat);

		mTrail = transform.FindChild("Trail").GetComponent<TrailRenderer>();
		mTrail.enabled = false;

		// The starting tint colours; only their alpha channel is changed afterwards.
		mBoostColor = mBoostMat.GetColor("_TintColor");
		mDriftColor = mDriftMat.GetColor("_TintColor");

		Player player = GetComponent<Player>();
		player.HandleBoost += OnBoost;
		player.HandleDrift += OnDrift;
	}

	private void OnDrift (bool inIsDrift) {
		// A drift can take over from a boost trail or from a fading drift. A repeated drift start
		// while the trail is already starting or held is ignored.
		if (inIsDrift && (mMode == Mode.kOff || mMode == Mode.kBoost || mMode == Mode.kDriftOff)) {
			mTrail.sharedMaterial = mDriftMat;
			mTrail.enabled = true;
			mT = 0;
			mMode = Mode.kDriftStart;
			enabled = true;
		}

		else if (!inIsDrift) {
			// Any drift end switches to the fade-out with its timer reset to zero.
			mT = 0;
			mMode = Mode.kDriftOff;
		}
	}

	private void OnBoost () {
		if (mMode == Mode.kOff || mMode == Mode.kDriftOff) {
			mTrail.material = mBoostMat;
			mTrail.enabled = true;
			mT = 0;
			mMode = Mode.kBoost;
			enabled = true;
		}
	}

	private void Update () {
		switch (mMode) {
			case Mode.kOff: {
				mTrail.time = 0;
				mTrail.enabled = false;
				enabled = false;
				break;
			}

			case Mode.kBoost: {
				mT += Time.deltaTime;
				// t reaches 1 after five seconds; for example, 2.5 seconds in gives t = 0.5.
				// Reaching 1 ends the boost.
				float t = Mathf.Clamp(mT / 5, 0, 1);
				mTrail.time = NoMathFx.Sinerp(0.5f, 1, t);
				mBoostColor.a = NoMathFx.Sinerp(0.5f, 0, t);
				mBoostMat.SetColor("_TintColor", mBoostColor);
				if (t == 1) {
					mMode = Mode.kOff;
				}
				break;
			}
			case Mode.kDriftStart: {
				mT += Time.deltaTime;
				float t = Mathf.Clamp(mT / 0.5f, 0, 1);
				mTrail.time = NoMathFx.Sinerp(0.1f, 0.6f, t);
				mDriftColor.a = NoMathFx.Sinerp(0f, 0.75f, t);
				mDriftMat.SetColor("_TintColor", mDriftColor);
				if (t == 1) {
					mMode = Mode.kDriftHold;
				}
				break;
			}

			// Holding changes nothing, so the trail keeps its last time and alpha until
			// OnDrift(false).
			case Mode.kDriftHold: {
				break;
			}

			case Mode.kDriftOff: {
				mT += Time.deltaTime;
				float t = Mathf.Clamp(mT / 0.5f, 0, 1);
				// Only alpha fades here; kOff then sets the trail time to zero and hides it.
				mDriftColor.a = NoMathFx.Sinerp(0.75f, 0, t);
				mDriftMat.SetColor("_TintColor", mDriftColor);
				if (t == 1) {
					mMode = Mode.kOff;
				}
				break;
			}
		}
	}

	private enum Mode {
		kOff,
		kBoost,
		kDriftStart,
		kDriftHold,
		kDriftOff,
	}
}
