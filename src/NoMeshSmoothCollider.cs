/*
 * Turns the shared mesh of the attached MeshCollider into a smooth surface that can be sampled by
 * UV. Init copies the mesh UVs and vertices, then InitQuads pairs triangles whose UV corners match
 * into rectangular quads. InitQuadStrips then groups those quads into rows by their front V value,
 * sorted by U. GetCatmullSurfacePos locates the quad under a UV point and blends Catmull-Rom
 * curves through neighbouring corners into a world position, which GetSurfaceInfo,
 * GetQuadStripInfo, the centre-line length and the gizmos all build on. In edit mode, OnDrawGizmos
 * reruns Init whenever the mesh vertices change and raises HandleMeshChanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(MeshCollider))]
public class NoMeshSmoothCollider : MonoBehaviour
{
	//容错值
	private const float kTolerance = 0.00001f;

	public delegate void OnAction();
	/// <summary>
	/// Raised only from OnDrawGizmos, right after a detected vertex change has rebuilt the quad
	/// data through Init.
	/// </summary>
	public event OnAction HandleMeshChanged;

	public bool mIsDebug = false;
	/// <summary>
	/// Written by Init as the summed world-space chord length along U = 0.5. It therefore depends
	/// on the transform's scale at the time Init ran.
	/// </summary>
	[SerializeField]float mCenterLineDis; //前后长度
	/// <summary>
	/// Built by InitQuads. Any triangle that finds no partner with matching UVs gets no entry here.
	/// </summary>
	[SerializeField]Quad[] mQuads;
	/// <summary>
	/// One entry per distinct UV V value above the lowest, in ascending V order. Each entry lists
	/// indexes into mQuads, sorted by front-left U.
	/// </summary>
	[SerializeField]QuadStrip[] mQuadStrips; 
	[SerializeField]Transform mTransform;
	/// <summary>
	/// Copied from the mesh together with mVerts. Quad corner fields index both arrays, so the two
	/// must stay the same length and order.
	/// </summary>
	[SerializeField]Vector2[] mUVs;
	[SerializeField]Vector3[] mVerts;
	/// <summary>
	/// Has no SerializeField, so it is not kept by Unity serialization. While it is null, the next
	/// edit-mode gizmo pass treats the mesh as changed.
	/// </summary>
	Vector3[] mLastVerts;

	/// <summary>
	/// Grid density for the debug gizmos: mDebugU segments across U on each of mDebugV + 1 rows
	/// along V.
	/// </summary>
	public int mDebugU = 10;
	public int mDebugV = 100;

	public float centerLineDis
    {
        get
        {
            return mCenterLineDis;
        }
    }

	/// <summary>
	/// Needs Init to have filled mQuadStrips, mQuads, mUVs, mVerts and mTransform. Finds strip z
	/// and quad w that contain the UV, picks neighbouring quads for control points, and evaluates
	/// Catmull-Rom curves along V and along U. The result is returned in world space.
	/// </summary>
	public Vector3 GetCatmullSurfacePos(Vector2 inUV)
	{
		float a = 0;
		float b = 0;
		float c = 0;
		float g = 0;
		float h = 0;
		float p = 0;
		int z = 0;
		int w = 0;
		// Keeps the point strictly inside the 0..1 range, so the half-open tests below (low <=
		// value < high) can still match the last row and column.
		inUV.y = Mathf.Clamp(inUV.y, kTolerance, 1f - kTolerance);
		inUV.x = Mathf.Clamp(inUV.x, kTolerance, 1f - kTolerance);
		// Each strip is tested through its first quad's back-left and front-left V. If no strip
		// matches, z stays 0.
		for (int i = 0; i < mQuadStrips.Length; i++)
		{
			if (mUVs[mQuads[mQuadStrips[i].mQuadIndexes[0]].mBackLeftVertIndex].y <= inUV.y
			    && mUVs[mQuads[mQuadStrips[i].mQuadIndexes[0]].mFrontLeftVertIndex].y > inUV.y)
			{
				z = i;
				break;
			}
		}
		// If no quad in the strip spans the U value, w stays 0.
		for (int i = 0; i < mQuadStrips[z].mQuadIndexes.Length; i++)
		{
			if (mUVs[mQuads[mQuadStrips[z].mQuadIndexes[i]].mFrontLeftVertIndex].x <= inUV.x
			    && mUVs[mQuads[mQuadStrips[z].mQuadIndexes[i]].mFrontRightVertIndex].x > inUV.x)
			{
				w = i;
				break;
			}
		}
		Quad quad = mQuads[mQuadStrips[z].mQuadIndexes[w]];
		Quad front; //找前后两条样条线
		Quad back;
		// Front and back come from the neighbouring strips at the same index w. When there is no
		// neighbour, the quad itself is used, and that equality later switches the control point
		// to an extrapolated one.
		if (z == 0)
		{
			back = quad;
			if (mQuadStrips.Length > 1)//设置前后样条曲线，主要用于求前后向量方便求平面
			{
				front = mQuads[mQuadStrips[z + 1].mQuadIndexes[w]];
			}
			else
			{
				front = quad;
			}
		}
		else if (z == mQuadStrips.Length - 1)
		{
			front = quad;
			if (mQuadStrips.Length > 1)
			{
				back = mQuads[mQuadStrips[z - 1].mQuadIndexes[w]];
			}
			
			else
			{
				back = quad;
			}
		}
		else
		{
			// Here z is neither 0 nor the last index, so at least three strips exist and both
			// neighbours are read.
			if (mQuadStrips.Length >= 3)
			{
				front = mQuads[mQuadStrips[z + 1].mQuadIndexes[w]];
				back = mQuads[mQuadStrips[z - 1].mQuadIndexes[w]];
			}
			else
			{
				if (z == 0)
				{
					front = mQuads[mQuadStrips[z + 1].mQuadIndexes[w]];
					back = quad;
				}
				else
				{
					front = quad;
					back = mQuads[mQuadStrips[z - 1].mQuadIndexes[w]];
				}
			}
		}
		//左右样条曲线
		Quad left;
		Quad right;
		// Left and right come from the quads at w - 1 and w + 1 in the same strip, or from the
		// quad itself at either end of the strip.
		if (w == 0)
		{
			left = quad;
			if (mQuadStrips[z].mQuadIndexes.Length > 1)
			{
				right = mQuads[mQuadStrips[z].mQuadIndexes[w + 1]];
			}
			else
			{
				right = quad;
			}
		}
		else
		{
			if (w == mQuadStrips[z].mQuadIndexes.Length - 1)
			{
				right = quad;
				if (w > 0)
				{
					left = mQuads[mQuadStrips[z].mQuadIndexes[w - 1]];
				}
				else
				{
					left = quad;
				}
			}
			else
			{
				if (mQuadStrips[z].mQuadIndexes.Length >= 3)
				{
					left = mQuads[mQuadStrips[z].mQuadIndexes[w - 1]];
					right = mQuads[mQuadStrips[z].mQuadIndexes[w + 1]];
				}
				else
				{
					if (mQuadStrips[z].mQuadIndexes.Length == 2)
					{
						if (w == 0)
						{
							left = quad;
							right = mQuads[mQuadStrips[z].mQuadIndexes[w + 1]];
						}
						else
						{
							left = mQuads[mQuadStrips[z].mQuadIndexes[w - 1]];
							right = quad;
						}
					}
					else
					{
						left = quad;
						right = quad;
					}
				}
			}
		}
		//作的四条样条曲线的控制点
		Vector3 aa;
		Vector3 bb;
		Vector3 cc;
		Vector3 dd;
		//作的四条样条曲线
		Vector3 ee;
		Vector3 ff;
		Vector3 gg;
		Vector3 hh;
		//两条线融合的点和最终的点
		Vector3 ll;
		Vector3 mm;
		Vector3 nn;
		Vector3 rr;
		Vector3 k;
		//设置上面控制点
		if (back == quad)
		{
			aa = (mVerts[quad.mBackLeftVertIndex] + mVerts[quad.mBackLeftVertIndex])
				- mVerts[quad.mFrontLeftVertIndex];
			bb = (mVerts[quad.mBackRightVertIndex] + mVerts[quad.mBackRightVertIndex])
				- mVerts[quad.mFrontRightVertIndex];
		}
		else
		{
			aa = mVerts[back.mBackLeftVertIndex];
			bb = mVerts[back.mBackRightVertIndex];
		}
		//设置上面控制点
		if (front == quad)
		{
			cc = (mVerts[quad.mFrontLeftVertIndex] + mVerts[quad.mFrontLeftVertIndex])
				- mVerts[quad.mBackLeftVertIndex];
			dd = (mVerts[quad.mFrontRightVertIndex] + mVerts[quad.mFrontRightVertIndex])
				- mVerts[quad.mBackRightVertIndex];
		}
		else
		{
			cc = mVerts[front.mFrontLeftVertIndex];
			dd = mVerts[front.mFrontRightVertIndex];
		}
		//设置下面控制点
		ee = mVerts[quad.mBackLeftVertIndex];
		ff = mVerts[quad.mFrontLeftVertIndex];
		gg = mVerts[quad.mBackRightVertIndex];
		hh = mVerts[quad.mFrontRightVertIndex];
		//设置上下控制点后,设置U轴，V轴方向的比例，来筛出来该点是哪条样条曲线与哪条样条曲线之间的
		g = mUVs[quad.mFrontLeftVertIndex].y;
		c = mUVs[quad.mBackLeftVertIndex].y;
		a = (inUV.y - c) / (g - c);
		p = mUVs[quad.mFrontRightVertIndex].x;
		h = mUVs[quad.mFrontLeftVertIndex].x;
		b = (inUV.x - h) / (p - h);
		//得到两条上下两条样条曲线.
		ll = NoUtil.GetCatmullRomPoint(aa, ee, ff, cc, a);
		mm = NoUtil.GetCatmullRomPoint(bb, gg, hh, dd, a);
		//得到按照U轴插值后的点.
		nn = Vector3.Lerp(ll, mm, b);
		//获得左右样条曲线的控制点
		if (left == quad)
		{
			aa = mVerts[quad.mFrontLeftVertIndex] + mVerts[quad.mFrontLeftVertIndex] - mVerts[quad.mFrontRightVertIndex];
			bb = mVerts[quad.mBackLeftVertIndex] + mVerts[quad.mBackLeftVertIndex] - mVerts[quad.mBackRightVertIndex];
		}
		else
		{
			aa = mVerts[left.mFrontLeftVertIndex];
			bb = mVerts[left.mBackLeftVertIndex];
		}
		if (right == quad)
		{
			cc = mVerts[quad.mFrontRightVertIndex] + mVerts[quad.mFrontRightVertIndex] - mVerts[quad.mFrontLeftVertIndex];
			dd = mVerts[quad.mBackRightVertIndex] + mVerts[quad.mBackRightVertIndex] - mVerts[quad.mBackLeftVertIndex];
		}
		else
		{
			cc = mVerts[right.mFrontRightVertIndex];
			dd = mVerts[right.mBackRightVertIndex];
		}
		ee = mVerts[quad.mFrontLeftVertIndex];
		ff = mVerts[quad.mFrontRightVertIndex];
		gg = mVerts[quad.mBackLeftVertIndex];
		hh = mVerts[quad.mBackRightVertIndex];
		//得到左下右上两条样条曲线
		ll = NoUtil.GetCatmullRomPoint(aa, ee, ff, cc, b);
		mm = NoUtil.GetCatmullRomPoint(bb, gg, hh, dd, b);
		//得到按照V轴插值后的点.
		rr = Vector3.Lerp(mm, ll, a);
		k = Vector3.Lerp(Vector3.Lerp(gg, hh, b), Vector3.Lerp(ee, ff, b), a);
		// Adds only the U curve's offset from the flat bilinear point to the V-curve result, so
		// the flat part is not counted twice. On a flat quad, rr equals k and nn is left
		// unchanged.
		nn = nn + (rr - k);
		return mTransform.TransformPoint(nn);
	}

	/// <summary>
	/// The comparison is strict, so a difference exactly equal to the tolerance counts as unequal.
	/// </summary>
	bool GetIsEqual(float inA, float inB, float inTolerance)
	{
		if (Mathf.Abs(inA - inB) < inTolerance)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// In/out record for GetQuadStripInfo. mInFrontU is read and overwritten with its clamped
	/// value, and the two positions are outputs in world space.
	/// </summary>
	public class QuadStripInfoRequest
	{
		public float mInFrontU;
		//所在的三角形的索引
		public int mInTriangle;
		public Vector3 mOutFrontUPos;
		public Vector3 mOutBackUPos;
	}

	/// <summary>
	/// Finds the strip holding the given triangle, builds polylines along that strip's front and
	/// back edges, and lerps both at the requested front U.
	/// </summary>
	public void GetQuadStripInfo(ref QuadStripInfoRequest inInfo)
	{
		bool isFound = false;
		float frontT = 0;
		int quadStripIndex = 0;
		List<Vector2> xs = new List<Vector2>();
		List<Vector3> bpos = new List<Vector3>();
		List<Vector3> fpos = new List<Vector3>();
		// The first quad whose triangle indexes include mInTriangle decides the strip. If none
		// matches, strip 0 is used.
		for (int i = 0; i < mQuadStrips.Length; i++)
		{
			for (int j = 0; j < mQuadStrips[i].mQuadIndexes.Length; j++)
			{
				Quad q = mQuads[mQuadStrips[i].mQuadIndexes[j]];
				if (q.mTriangleIndex0 == inInfo.mInTriangle
					|| q.mTriangleIndex1 == inInfo.mInTriangle)
				{
					quadStripIndex = i;
					isFound = true;
					break;
				}
			}
			if (isFound)
			{
				break;
			}
		}
		// The first quad adds both its left and right corners, and each later quad adds only its
		// right corners. A strip of n quads therefore yields n + 1 points per list, with xs
		// holding the front-edge UVs.
		bpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mBackLeftVertIndex]);
		bpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mBackRightVertIndex]);
		fpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mFrontLeftVertIndex]);
		fpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mFrontRightVertIndex]);
		xs.Add(mUVs[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mFrontLeftVertIndex]);
		xs.Add(mUVs[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[0]].mFrontRightVertIndex]);
		for (int i = 1; i < mQuadStrips[quadStripIndex].mQuadIndexes.Length; i++)
		{
			bpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[i]].mBackRightVertIndex]);
			fpos.Add(mVerts[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[i]].mFrontRightVertIndex]);
			xs.Add(mUVs[mQuads[mQuadStrips[quadStripIndex].mQuadIndexes[i]].mFrontRightVertIndex]);
		}

		// Clamping to the first and last front U makes one segment in the loop below match.
		inInfo.mInFrontU = Mathf.Clamp(inInfo.mInFrontU, xs[0].x, xs[xs.Count - 1].x);
		// Example: front U values 0, 0.5 and 1 with input 0.75 match i = 2, so frontT = 0.5. Both
		// outputs are midpoints of the second segment, transformed to world space.
		for (int i = 1; i < xs.Count; i++)
		{
			if (inInfo.mInFrontU >= xs[i - 1].x && inInfo.mInFrontU <= xs[i].x)
			{
				frontT = (inInfo.mInFrontU - xs[i - 1].x) / (xs[i].x - xs[i - 1].x);
				inInfo.mOutFrontUPos = Vector3.Lerp(
					mTransform.TransformPoint(fpos[i - 1]), 
					mTransform.TransformPoint(fpos[i]), 
					frontT);
				inInfo.mOutBackUPos = Vector3.Lerp(
					mTransform.TransformPoint(bpos[i - 1]), 
					mTransform.TransformPoint(bpos[i]), 
					frontT);
				break;
			}
		}
	}

	/// <summary>
	/// In/out record for GetSurfaceInfo. mInUV is overwritten with its clamped value.
	/// </summary>
	public class SurfaceInfoRequest
	{
		public bool mIsInfoFound;
		public Vector2 mInUV;
		public Vector3 mOutPos;
		public Vector3 mOutForward;
		public Vector3 mOutForwardPos;

		public Vector3 mOutRight;
		public Vector3 mOutRightPos;

		public Vector3 mOutUp;
	}

	/// <summary>
	/// Samples the surface at the UV point and at two points offset by 0.0001 in V and in U. The
	/// differences give a local forward, right and up frame.
	/// </summary>
	public void GetSurfaceInfo(ref SurfaceInfoRequest inInfo)
	{
		// Holds the UV as passed in, before clamping, so both offset samples start from the
		// caller's value. GetCatmullSurfacePos then clamps them again.
		Vector2 v = inInfo.mInUV;
		inInfo.mInUV.x = Mathf.Clamp(inInfo.mInUV.x, 0, 0.999f);
		inInfo.mInUV.y = Mathf.Clamp(inInfo.mInUV.y, 0, 0.999f);
		inInfo.mOutPos = GetCatmullSurfacePos(inInfo.mInUV);
		v.y += 0.0001f;
		Vector3 vFront = GetCatmullSurfacePos(v);
		inInfo.mOutForward = Vector3.Normalize(vFront - inInfo.mOutPos);
		inInfo.mOutForwardPos = vFront;

		// Resets V to the clamped value so the right sample differs from the base point only in U.
		v.y = inInfo.mInUV.y;
		v.x += 0.0001f;
		Vector3 vRight = GetCatmullSurfacePos(v);
		inInfo.mOutRight = Vector3.Normalize(vRight - inInfo.mOutPos);
		inInfo.mOutRightPos = vRight;
		
		
		// The up vector is forward × right, so the operand order decides which side of the surface
		// it points to.
		inInfo.mOutUp = Vector3.Normalize(Vector3.Cross(inInfo.mOutForward, inInfo.mOutRight));
		inInfo.mIsInfoFound = true;
	}

	/// <summary>
	/// One rectangle in UV space made of two mesh triangles. Front and back are the larger and
	/// smaller V, left and right the smaller and larger U, and each corner field is a mesh vertex
	/// index.
	/// </summary>
	[Serializable]
	private class Quad
	{
		//该参数表示所对应的三角形的索引。
		public int mTriangleIndex0;
		public int mTriangleIndex1;
		public int mFrontLeftVertIndex;
		public int mFrontRightVertIndex;
		public int mBackLeftVertIndex;
		public int mBackRightVertIndex;
	}

	/// <summary>
	/// One row of quads with the same front V, listed left to right by U.
	/// </summary>
	[Serializable]
	private class QuadStrip
	{
		public int[] mQuadIndexes;
	}

	/// <summary>
	/// For each triangle not yet paired, looks through the others for one whose UVs each match the
	/// first triangle's coordinates. It then assigns all six vertex indexes to corners by comparing
	/// them with the first triangle's UV bounding box. The search compares every pair of triangles.
	/// </summary>
	void InitQuads(Mesh inMesh)
	{
		bool isFind;
		float maxX;
		float minX;
		float maxY;
		float minY;
		int tt;
		int up;
		int length;
		int[] triangles;
		List<Quad> quads = new List<Quad>();
		triangles = inMesh.triangles;
		length = triangles.Length / 3;
		Quad q;
		Vector2 v0;
		Vector2 v1;
		Vector2 v2;
		Vector2 v3;
		Vector2 v4;
		Vector2 v5;
		Vector2[] uvs = inMesh.uv;
		for (int i = 0; i < length; i++)
		{
			tt = i * 3;
			isFind = false;
			// Skips a triangle that was already stored as the second half of an earlier quad.
			for (int j = 0; j < quads.Count; j++)
			{
				if (quads[j].mTriangleIndex0 == i || quads[j].mTriangleIndex1 == i)
				{
					isFind = true;
					break;
				}
			}
			if (isFind)
			{
				continue;
			}

			v0 = uvs[triangles[tt	]];
			v1 = uvs[triangles[tt + 1]];
			v2 = uvs[triangles[tt + 2]];

			maxX = 0;
			minX = 1;
			maxY = 0;
			minY = 1;
            // The bounding box of triangle i decides which of its corners count as front, back,
            // left or right.
            maxX = Mathf.Max(v0.x, v1.x, v2.x);
			minX = Mathf.Min(v0.x, v1.x, v2.x);
			maxY = Mathf.Max(v0.y, v1.y, v2.y);
			minY = Mathf.Min(v0.y, v1.y, v2.y);
			for (int j = 0; j < length; j++)
			{
				up = j * 3;
				if (up == tt)
				{
					continue;
				}
				v3 = uvs[triangles[up	]];
				v4 = uvs[triangles[up + 1]];
				v5 = uvs[triangles[up + 2]];

				// U and V are matched separately, each against any of the three UVs of triangle i,
				// and all within kTolerance.
				if (GetIsEqual(v3.x, v0.x, kTolerance) || GetIsEqual(v3.x, v1.x, kTolerance) || GetIsEqual(v3.x, v2.x, kTolerance))
				{
					if (GetIsEqual(v3.y, v0.y, kTolerance) || GetIsEqual(v3.y, v1.y, kTolerance) || GetIsEqual(v3.y, v2.y, kTolerance))
					{
						if (GetIsEqual(v4.x, v0.x, kTolerance) || GetIsEqual(v4.x, v1.x, kTolerance) || GetIsEqual(v4.x, v2.x, kTolerance))
						{
							if (GetIsEqual(v4.y, v0.y, kTolerance) || GetIsEqual(v4.y, v1.y, kTolerance) || GetIsEqual(v4.y, v2.y, kTolerance))
							{
								if (GetIsEqual(v5.x, v0.x, kTolerance) || GetIsEqual(v5.x, v1.x, kTolerance) || GetIsEqual(v5.x, v2.x, kTolerance))
								{
									if (GetIsEqual(v5.y, v0.y, kTolerance) || GetIsEqual(v5.y, v1.y, kTolerance) || GetIsEqual(v5.y, v2.y, kTolerance))
									{
										q = new Quad();
										q.mTriangleIndex0 = i;
										q.mTriangleIndex1 = j;
										// A UV can match only one corner. Shared vertices from the
										// second triangle overwrite a field with an index for the
										// same UV corner.
										if (GetIsEqual(v0.x, minX, kTolerance) && GetIsEqual(v0.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[tt];
										}
										else if (GetIsEqual(v0.x, maxX, kTolerance) && GetIsEqual(v0.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[tt];
										}
										else if (GetIsEqual(v0.x, minX, kTolerance) && GetIsEqual(v0.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[tt];
										}
										else if (GetIsEqual(v0.x, maxX, kTolerance) && GetIsEqual(v0.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[tt];
										}
										if (GetIsEqual(v1.x, minX, kTolerance) && GetIsEqual(v1.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[tt + 1];
										}
										else if (GetIsEqual(v1.x, maxX, kTolerance) && GetIsEqual(v1.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[tt + 1];
										}
										else if (GetIsEqual(v1.x, minX, kTolerance) && GetIsEqual(v1.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[tt + 1];
										}
										else if (GetIsEqual(v1.x, maxX, kTolerance) && GetIsEqual(v1.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[tt + 1];
										}
										if (GetIsEqual(v2.x, minX, kTolerance) && GetIsEqual(v2.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[tt + 2];
										}
										else if (GetIsEqual(v2.x, maxX, kTolerance) && GetIsEqual(v2.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[tt + 2];
										}
										else if (GetIsEqual(v2.x, minX, kTolerance) && GetIsEqual(v2.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[tt + 2];
										}
										else if (GetIsEqual(v2.x, maxX, kTolerance) && GetIsEqual(v2.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[tt + 2];
										}
										if (GetIsEqual(v3.x, minX, kTolerance) && GetIsEqual(v3.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[up];
										}
										else if (GetIsEqual(v3.x, maxX, kTolerance) && GetIsEqual(v3.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[up];
										}
										else if (GetIsEqual(v3.x, minX, kTolerance) && GetIsEqual(v3.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[up];
										}
										else if (GetIsEqual(v3.x, maxX, kTolerance) && GetIsEqual(v3.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[up];
										}
										if (GetIsEqual(v4.x, minX, kTolerance) && GetIsEqual(v4.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[up + 1];
										}
										else if (GetIsEqual(v4.x, maxX, kTolerance) && GetIsEqual(v4.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[up + 1];
										}
										else if (GetIsEqual(v4.x, minX, kTolerance) && GetIsEqual(v4.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[up + 1];
										}
										else if (GetIsEqual(v4.x, maxX, kTolerance) && GetIsEqual(v4.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[up + 1];
										}
										if (GetIsEqual(v5.x, minX, kTolerance) && GetIsEqual(v5.y, maxY, kTolerance))
										{
											q.mFrontLeftVertIndex = triangles[up + 2];
										}
										else if (GetIsEqual(v5.x, maxX, kTolerance) && GetIsEqual(v5.y, maxY, kTolerance))
										{
											q.mFrontRightVertIndex = triangles[up + 2];
										}
										else if (GetIsEqual(v5.x, minX, kTolerance) && GetIsEqual(v5.y, minY, kTolerance))
										{
											q.mBackLeftVertIndex = triangles[up + 2];
										}
										else if (GetIsEqual(v5.x, maxX, kTolerance) && GetIsEqual(v5.y, minY, kTolerance))
										{
											q.mBackRightVertIndex = triangles[up + 2];
										}
										// Only the first matching partner is used, and triangle i
										// is not paired again.
										quads.Add(q);
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		mQuads = quads.ToArray();
		return;
	}

	/// <summary>
	/// Depends on mQuads from InitQuads. Strips are keyed by distinct UV V values and ordered from
	/// low to high.
	/// </summary>
	void InitQuadStrips(Mesh inMesh)
	{
		bool isFind;
		List<float> tempUYs = new List<float>();
		List<int> tempQuadIndexes = new List<int>();
		List<int> frontQuadIndexes = new List<int>();
		List<QuadStrip> qs = new List<QuadStrip>();
		QuadStrip quadStrip;
		Vector2[] uvs = inMesh.uv;
		// Collects distinct V values, treating values within kTolerance of an earlier one as
		// duplicates.
		for (int i = 0; i < uvs.Length; i++)
		{
			isFind = false;
			for (int j = 0; j < tempUYs.Count; j++)
			{
				if (GetIsEqual(tempUYs[j], uvs[i].y, kTolerance))
				{
					isFind = true;
					break;
				}
			}
			if (!isFind)
			{
				tempUYs.Add(uvs[i].y);
			}
		}

		// After sorting, index 0 is the lowest V. No quad has its front edge there, which is why
		// the loop below starts at 1.
		tempUYs.Sort();

		//第0条已经得到，跳过
		for (int i = 1; i < tempUYs.Count; i++)
		{
			tempQuadIndexes.Clear();
			frontQuadIndexes.Clear();
			for (int j = 0; j < mQuads.Length; j++)
			{
				if (GetIsEqual(uvs[mQuads[j].mFrontLeftVertIndex].y, tempUYs[i], kTolerance))
				{
					tempQuadIndexes.Add(j);
				}
			}
			// Every distinct V above the lowest must be the front edge of at least one quad, or
			// the list is empty at this point.
			frontQuadIndexes.Add(tempQuadIndexes[0]);
			// Insertion sort by front-left U: each quad goes before the first stored quad with a
			// larger U, so equal values keep their found order.
			for (int j = 1; j < tempQuadIndexes.Count; j++)
			{
				isFind = false;
				for (int k = 0; k < frontQuadIndexes.Count; k++)
				{
					if (uvs[mQuads[tempQuadIndexes[j]].mFrontLeftVertIndex].x < uvs[mQuads[frontQuadIndexes[k]].mFrontLeftVertIndex].x)
					{
						frontQuadIndexes.Insert(k, tempQuadIndexes[j]);
						isFind = true;
						break;
					}
				}
				if (!isFind)
				{
					frontQuadIndexes.Add(tempQuadIndexes[j]);
				}
			}
			quadStrip = new QuadStrip();
			quadStrip.mQuadIndexes = frontQuadIndexes.ToArray();
			qs.Add(quadStrip);
		}
		mQuadStrips = qs.ToArray();
	}

	/// <summary>
	/// Can also be run from the component's context menu in the inspector.
	/// </summary>
	[ContextMenu("Init"), ]
	public void Init()
	{
		Mesh m = GetComponent<MeshCollider>().sharedMesh;
		// Without a shared mesh, all earlier data is kept unchanged.
		if (m == null)
		{
			return;
		}
		mTransform = transform;
		mUVs = m.uv;
		mVerts = m.vertices;
		// InitQuadStrips reads mQuads, and the length pass below needs both, so this order must
		// hold.
		InitQuads(m);
		InitQuadStrips(m);

		//算长度
		int outCount = 100;
		Vector2 startUV = new Vector2(0.5f, 0);
		Vector3 lastPos = GetCatmullSurfacePos(startUV);
		Vector3 currPos;
		mCenterLineDis = 0;
		for(int i = 1; i <= outCount; i++)
		{
			startUV.y = i * (1f / outCount);
			currPos = GetCatmullSurfacePos(startUV);
			mCenterLineDis += Vector3.Distance(lastPos, currPos);
			lastPos = currPos;
		}
	}

	/// <summary>
	/// In edit mode only, compares the mesh vertices with mLastVerts and rebuilds when they differ.
	/// It then draws a marker at UV (0,0) and, with mIsDebug set, a wire grid.
	/// </summary>
	void OnDrawGizmos()
	{
			bool isChanged = false;
			MeshCollider col = GetComponent<MeshCollider>();
			// While playing, no change check runs, so the data built before play stays in use.
			if (!Application.isPlaying && col != null && col.sharedMesh != null)
			{
				if (mLastVerts == null || mLastVerts.Length != col.sharedMesh.vertices.Length)
				{
					isChanged = true;
				}
				else
				{
					for (int i = 0; i < col.sharedMesh.vertexCount; i++)
					{
						if (col.sharedMesh.vertices[i] != mLastVerts[i])
						{
							isChanged = true;
							break;
						}
					}
				}

				if (isChanged)
				{
					// The new vertex array is stored before Init runs, so the next gizmo pass
					// compares against it.
					mLastVerts = col.sharedMesh.vertices;
					Init();
					if (HandleMeshChanged != null)
					{
						HandleMeshChanged();
                    }
				}
			}
		// This runs after the change check, so a component not yet initialised is first set up.
		Gizmos.DrawWireSphere(GetCatmullSurfacePos(new Vector2(0, 0)), 0.1f);
		if (!mIsDebug)
		{
			return;
		}
		Gizmos.color = Color.red;
		// Example: with mDebugU = 10 and mDebugV = 100, each of the 101 rows is split into ten
		// segments of 0.1 in U. Each segment is drawn as two small spheres and a line.
		int outUCount = mDebugU;
		int outVCount = mDebugV;
		float deltaU = 1f / outUCount;
		float deltaV = 1f / outVCount;
		Vector2 l = new Vector2();
		for (int j = 0; j <= outVCount; j++)
		{
			l.y = j * deltaV;
			for (int i = 1; i <= outUCount; i++)
			{
				l.x = (i - 1) * deltaU;
				Vector3 o = GetCatmullSurfacePos(l);
				l.x = i * deltaU;
				Vector3 o1 = GetCatmullSurfacePos(l);
				Gizmos.DrawWireSphere(o, 0.02f);
				Gizmos.DrawWireSphere(o1, 0.02f);
				Gizmos.DrawLine(o, o1);
			}
		}
	}
}
