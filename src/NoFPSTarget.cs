/*
 * Registers itself with the targets registry on Awake and tracks its motion as the position change
 * per frame, not per second; it reports inactive while disabled.
 */
using UnityEngine;

public class NoFPSTarget : MonoBehaviour
{
	public int mTeamId = -1;

	public Transform[] mAimTranforms;
	public Vector3 mVelocity;

	bool mIsActive;
	Vector3 mLastPos;

	public bool isActive{get{return mIsActive;}}

	void Awake()
	{
		NoFPSTargets.Instance().AddTarget(this);
	}
	
	public Vector3 GetAimPos(int inId)
	{
		return mAimTranforms[inId].position;
	}

	public int GetRandomAimId()
	{
		return Random.Range(0, mAimTranforms.Length);
	}

	public Vector3 GetRandomAimPos(){
		if(mAimTranforms.Length == 0){
			return transform.position;
		}
		return mAimTranforms[Random.Range(0, mAimTranforms.Length)].position;
	}

	void OnDisable()
	{
		mIsActive = false;
	}
	
	/// <summary>
	/// Resetting the last position keeps the first Update after enabling from reporting a jump as
	/// velocity.
	/// </summary>
	void OnEnable()
	{
		mVelocity = Vector3.zero;
		mLastPos = transform.position;
		mIsActive = true;
	}

	void Update()
	{
		mVelocity = transform.position - mLastPos;
		mLastPos = transform.position;
	}
}
