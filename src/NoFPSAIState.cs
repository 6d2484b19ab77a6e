/*
 * Base AI state: Awake caches the sibling NoFPSAI and then calls OnAwake; NoFPSAI calls the empty
 * OnReset, OnSetActive and OnSetInactive hooks.
 */
using UnityEngine;

public class NoFPSAIState : MonoBehaviour {

	#region FIELDS 

	protected NoFPSAI mAI;

	#endregion

	#region MOBO

	public virtual void Awake () {
		mAI = GetComponent<NoFPSAI> ();

		OnAwake ();
	}
	public virtual void OnAwake () {

	}
	public virtual void OnReset () {

	}
	public virtual void OnSetActive (params object[] inArgs) {

	}
	public virtual void OnSetInactive () {

	}

	#endregion
}
