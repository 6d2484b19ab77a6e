using UnityEngine;

/// <summary>
/// Marks an object that belongs to a NoPool.
/// </summary>
public class NoPoolInstance : MonoBehaviour
{
	internal bool mIsInUse;

	/// <summary>
	/// Deactivates the object and frees it for the pool to hand out again.
	/// </summary>
	public void ReturnToPool()
	{
		gameObject.SetActive(false);
		mIsInUse = false;
	}
}
