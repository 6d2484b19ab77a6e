using UnityEngine;
using System.Collections.Generic;

public class NoFPSTargets : MonoBehaviour
{
	List<NoFPSTarget> mTargets;
	List<int> mPossibleTargetIds;

	static NoFPSTargets sInstance;
	
	void Awake(){

		mTargets = new List<NoFPSTarget>();
		mPossibleTargetIds = new List<int>();
	}

	public void AddTarget(NoFPSTarget inTarget)
	{
		mTargets.Add(inTarget);
	}

	public static NoFPSTargets Instance(){
		if(sInstance == null){
			GameObject lObj = new GameObject("NoFPSTargets");
			sInstance = lObj.AddComponent<NoFPSTargets>();
		}
		return sInstance;
	}

	/// <summary>
	/// Search for possible target.
	/// </summary>
	/// <param name="inPos">In position.</param>
	/// <param name="inAimDir">In aim dir.</param>
	/// <param name="inConeOfVisionAngle">In maximum angle of target deviation from aim dir.</param>
	/// <param name="inIgnoreTeamId">Team id that should be ignored.</param>
	/// <param name="inTargets">list to fill with possible targets.</param>
	/// <param name="inMaxTargetsReturned">In maximum targets return, if reach then search end.</param>
	/// <param name="inMaxTargetsSearched">In maximum possible targets that should be checked.</param>
	public void GetTargets(Vector3 inPos, Vector3 inAimDir, float inConeOfVisionAngle, int inIgnoreTeamId, ref List<NoFPSTarget> inTargets, uint inMaxTargetsReturned, uint inMaxTargetsSearched)
	{

		// Returns before clearing, so inTargets keeps its previous contents here.
		if(inMaxTargetsReturned == 0 || inMaxTargetsSearched == 0){
			return;
		}

		inTargets.Clear();
		mPossibleTargetIds.Clear();
		// Destroyed targets leave the list here, so searches sample live ones only.
		mTargets.RemoveAll(lTarget => lTarget == null);

		if(mTargets.Count == 0){
			return;
		}

		// Samples indices at random with repetition, so the same target can be added more than
		// once and some are never checked.
		for(int i = 0; i < inMaxTargetsSearched; ++i){
			mPossibleTargetIds.Add(Random.Range(0, mTargets.Count));
		}

		int lReturnCount 	= 0;
		int lTargetId		= 0;

		for(int i = 0; i < mPossibleTargetIds.Count; ++i){

			lTargetId = mPossibleTargetIds[i];

			// Target must be active, of another team and within the cone angle in degrees.
			if(mTargets[lTargetId].isActive && mTargets[lTargetId].mTeamId != inIgnoreTeamId && Vector3.Angle(inAimDir, Vector3.Normalize(mTargets[lTargetId].transform.position - inPos)) < inConeOfVisionAngle){
				inTargets.Add(mTargets[lTargetId]);
				lReturnCount++;
				
				if(lReturnCount == inMaxTargetsReturned){
					break;
				}
			}
		}
	}

	void OnDestroy()
	{
		sInstance = null;
	}
}
