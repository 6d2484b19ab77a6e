/*
 * Recycles State objects between an active list and an inactive pool. On a client, GetState takes
 * the subclass's current state, tags it with a rising id, appends it to the active list and
 * records it in a five-slot buffer. On the server, the same call moves the oldest active state
 * into the pool. Subclasses seed the pool through GetCustomInactiveStates, which Awake reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class NoClientStateList : NetworkBehaviour {

	public class State {
		public int mId = -1;
	}

	int mBufferSize = 5;

	int mBufferIndex;
	int mIdCounter;

	List<State> mActiveStates;
	List<State> mInactiveStates;
	State[] mStateBuffer;

	#region MONOBEHAVIOUR

	protected virtual void Awake() {
		mActiveStates = new List<State> ();
		mInactiveStates = new List<State> ();

		mStateBuffer = new State[mBufferSize];

		mInactiveStates.AddRange (GetCustomInactiveStates ());
	}

	#endregion

	#region PROTECTED API

	protected void ActivateState (State inState, int inId) {
		inState.mId = inId;
		mActiveStates.Add (inState);
	}
	protected virtual void BufferFull (State[] inStates) {
	}
	protected virtual State GetCurrentCustomState () {
		return null;
	}
	/// <summary>
	/// The inactive pool is used first, then the oldest active state is reused; with both lists
	/// empty, indexing [0] throws.
	/// </summary>
	protected State GetInactiveState () {
		State state = null;
		if (mInactiveStates.Count > 0) {
			state = mInactiveStates [0];
			mInactiveStates.RemoveAt (0);
		}

		if (state == null) {
			state = mActiveStates [0];
			mActiveStates.RemoveAt (0);
		}
		return state;
	}
	protected virtual State[] GetCustomInactiveStates () {
		return new State[0];
	}
	protected State GetState () {
		State state = null;

		if (isClient) {
			state = GetCurrentCustomState ();
			// Relies on GetCurrentCustomState returning a non-null state, since ActivateState
			// writes to it.
			ActivateState (state, mIdCounter);
		} else {
			if (mActiveStates.Count > 0) {
				state = mActiveStates [0];
				mActiveStates.RemoveAt (0);
				mInactiveStates.Add (state);
			}
		}

		if (isClient) {
			mStateBuffer [mBufferIndex] = state;
			mBufferIndex++;
			// With mBufferSize 5, the fifth call fills slot 4 and raises the index to 5, so
			// BufferFull gets all five states and the index wraps to 0.
			if (mBufferIndex == mBufferSize) {
				BufferFull (mStateBuffer);
				mBufferIndex = 0;
			}

			mIdCounter++;
		}

		return state;
	}
	/// <summary>
	/// Looks for an exact id match first, then falls back to the oldest active state, and calls
	/// GetState() only when nothing is active.
	/// </summary>
	protected State GetState (int inId) {
		for (int i = 0; i < mActiveStates.Count; i++) {
			if (mActiveStates [i].mId == inId) {
				return mActiveStates [i];
			}
		}

		if (mActiveStates.Count > 0) {
			return mActiveStates [0];
		}

		return GetState ();
	}
	/// <summary>
	/// Counts the matching state and every state after it; with active ids 3,4,5,6, an argument of
	/// 4 gives 3, and an unknown id gives 0.
	/// </summary>
	protected int GetStateCount (int inStartId) {
		int index = -1;
		for (int i = 0; i < mActiveStates.Count; i++) {
			if (mActiveStates [i].mId == inStartId) {
				index = i;
				break;
			}
		}

		if (index == -1) {
			return 0;
		} else {
			return mActiveStates.Count - index;
		}
	}
	/// <summary>
	/// Keeps the match and all later states; with ids 3,4,5 and an argument of 5, states 3 and 4
	/// are dropped and not returned to the pool; an unknown id changes nothing.
	/// </summary>
	protected void RemoveOldStates (int inCurrentStateId) {
		for (int i = 0; i < mActiveStates.Count; i++) {
			if (mActiveStates [i].mId == inCurrentStateId) {
				mActiveStates.RemoveRange (0, i);
				break;
			}
		}
	}

	#endregion
}
