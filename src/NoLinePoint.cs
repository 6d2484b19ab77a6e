using UnityEngine;

/// <summary>
/// A point riding a NoLine, kept on its own object. Its transform goes to the point and, when
/// oriented, faces along the line; smoothed, the facing blends from one segment's direction to the
/// next so it turns without jumps.
/// </summary>
public class NoLinePoint : MonoBehaviour
{
	public bool mIsOrientToLine;
	public bool mIsOrientSmoothed;
	public bool mIsTransformTranslated = true;

	NoLine mLine;
	float mDistance;
	Vector3 mPos;

	/// <summary>
	/// Setting a line puts the point at its start.
	/// </summary>
	public NoLine line
	{
		get { return mLine; }
		set
		{
			mLine = value;
			Reset();
		}
	}

	public float distance
	{
		get { return mDistance; }
	}

	public Vector3 pos
	{
		get { return mPos; }
	}

	public bool isAtEnd
	{
		get { return mDistance >= mLine.distance; }
	}

	public void Reset()
	{
		mDistance = 0.0f;
		UpdatePoint();
	}

	/// <summary>
	/// Moves along the line, clamped to its ends, so the end is reached exactly.
	/// </summary>
	public void TranslateAlongLine(float inDis)
	{
		mDistance = Mathf.Clamp(mDistance + inDis, 0.0f, mLine.distance);
		UpdatePoint();
	}

	Vector3 GetSegmentDir(int inIndex)
	{
		Transform trans = mLine.transform;
		return Vector3.Normalize(trans.GetChild(inIndex + 1).position - trans.GetChild(inIndex).position);
	}

	void UpdatePoint()
	{
		if (mLine == null)
		{
			return;
		}

		Transform trans = mLine.transform;
		int segmentCount = trans.childCount - 1;
		mPos = trans.GetChild(0).position;
		if (segmentCount < 1)
		{
			return;
		}

		// Finds the segment holding the distance and the fraction along it.
		float along = 0.0f;
		int segment = segmentCount - 1;
		float t = 1.0f;
		for (int i = 0; i < segmentCount; ++i)
		{
			float length = Vector3.Distance(trans.GetChild(i).position, trans.GetChild(i + 1).position);
			if (mDistance <= along + length || i == segmentCount - 1)
			{
				segment = i;
				t = length > 0.0f ? Mathf.Clamp01((mDistance - along) / length) : 1.0f;
				break;
			}
			along += length;
		}
		mPos = Vector3.Lerp(trans.GetChild(segment).position, trans.GetChild(segment + 1).position, t);

		if (mIsTransformTranslated)
		{
			transform.position = mPos;
		}

		if (mIsOrientToLine)
		{
			Vector3 dir = GetSegmentDir(segment);
			if (mIsOrientSmoothed)
			{
				// Each corner faces halfway between its two segments, and the facing blends across the
				// segment from one corner to the next.
				Vector3 startDir = segment > 0 ? Vector3.Normalize(GetSegmentDir(segment - 1) + dir) : dir;
				Vector3 endDir = segment < segmentCount - 1 ? Vector3.Normalize(dir + GetSegmentDir(segment + 1)) : dir;
				dir = Vector3.Lerp(startDir, endDir, t);
			}
			transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
