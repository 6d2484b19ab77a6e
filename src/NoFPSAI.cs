using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Switches among registered NoFPSAIState components, keeping at most one enabled.
/// </summary>
public class NoFPSAI : MonoBehaviour {

	#region MODES|FIELDS

	public bool mIsDebug;

	NoFPSActor mActor;

	NoFPSAIState mActiveState;
	List<NoFPSAIState> mStates = new List<NoFPSAIState> ();

	#endregion

	#region GETTERS|SETTERS

	public NoFPSActor actor {
		get {
			return mActor;
		}
	}

	#endregion

	#region MONOBEHAVIOUR

	protected virtual void Awake () {
		mActor = GetComponent<NoFPSActor> ();
		// Replaces the list, so subclasses must call AddState after base.Awake.
		mStates = new List<NoFPSAIState> ();
	}
	protected virtual void Start () {
	}

	#endregion

	#region INTERFACE

	/// <summary>
	/// States start disabled; only SetState enables one.
	/// </summary>
	protected void AddState (NoFPSAIState inState) {
		inState.enabled = false;
		mStates.Add (inState);
	}

	public void Reset () {
		for (int i = 0; i < mStates.Count; i++) {
			mStates [i].OnReset ();
		}
	}

	/// <summary>
	/// Sets the state.  Pass null to disable any state.  inArgs can be anything the state requires to set itself active.
	/// </summary>
	/// <param name="inType">In type.</param>
	/// <param name="inArgs">In arguments.</param>
	public void SetState (Type inType, params object[] inArgs) {
		if (inType == null) { // set the active state to null and disable it since new state is NULL
			if (mIsDebug) {
				if (mActiveState != null) {
					Debug.Log ("NoFPSAI: " + mActiveState.GetType().Name + " -> " + "null");
				}
			}
			if (mActiveState != null) {
				mActiveState.OnSetInactive ();
				mActiveState.enabled = false;
			}
			mActiveState = null;
			return;
		}

		// Movement input is zeroed before searching, even if the type turns out not to be
		// registered.
		mActor.FireMove (Vector2.zero);

		for (int i = 0; i < mStates.Count; i++) {
			// Matches the exact type, so subclasses of a registered state do not match. Setting
			// the current type again reruns OnSetInactive and then OnSetActive.
			if (mStates [i].GetType () == inType) {
				// disable old state
				if (mActiveState != null) {
					mActiveState.OnSetInactive ();
					mActiveState.enabled = false;

					if (mIsDebug) {
						Debug.Log ("NoFPSAI: " + mActiveState.GetType().Name + " -> " + inType);
					}
				} else {
					if (mIsDebug) {
						Debug.Log ("NoFPSAI: null -> " + inType);
					}
				}
				// enable new state
				mActiveState = mStates [i];
				// Runs before enabling, so the state is configured before its OnEnable and Update.
				mActiveState.OnSetActive (inArgs);
				mActiveState.enabled = true;
				return;
			}
		}

		Debug.LogError( "NoFPSAI: SetState: State Doesn't Exist!");
	}

	#endregion
}
