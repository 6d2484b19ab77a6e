using UnityEngine;

/// <summary>
/// A path through its child transforms in order, read in world space when asked, so it follows
/// the object when it moves.
/// </summary>
public class NoLine : MonoBehaviour
{
	/// <summary>
	/// The length of the whole path.
	/// </summary>
	public float distance
	{
		get
		{
			float dis = 0.0f;
			for (int i = 1; i < transform.childCount; ++i)
			{
				dis += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
			}
			return dis;
		}
	}

	public Vector3 firstPoint
	{
		get { return transform.GetChild(0).position; }
	}

	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos)
	{
		float dis;
		return GetClosestPoint(inLine, inPos, out dis);
	}

	/// <summary>
	/// The point of the path nearest inPos; outDis is the length along the path up to it.
	/// </summary>
	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos, out float outDis)
	{
		Transform trans = inLine.transform;
		Vector3 closest = trans.GetChild(0).position;
		float closestSqrDis = (closest - inPos).sqrMagnitude;
		float along = 0.0f;
		outDis = 0.0f;

		for (int i = 1; i < trans.childCount; ++i)
		{
			Vector3 start = trans.GetChild(i - 1).position;
			Vector3 end = trans.GetChild(i).position;
			float length = Vector3.Distance(start, end);
			float t = length > 0.0f ? Mathf.Clamp01(Vector3.Dot(inPos - start, end - start) / (length * length)) : 0.0f;
			Vector3 point = start + (end - start) * t;
			float sqrDis = (point - inPos).sqrMagnitude;

			if (sqrDis < closestSqrDis)
			{
				closestSqrDis = sqrDis;
				closest = point;
				outDis = along + length * t;
			}
			along += length;
		}
		return closest;
	}
}
