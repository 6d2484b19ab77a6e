/*
 * Static debugging helpers: a console logger that joins its arguments, Gizmos drawing for circles,
 * axis locators, ballistic trajectories and arrows, and thin IMGUI layout wrappers. The drawing
 * methods set Gizmos.color and issue Gizmos line calls, so they belong in gizmo callbacks such as
 * OnDrawGizmos. Circles and arrows build their points by turning a vector with NoUtil.RotateVector
 * around a given axis.
 */
using UnityEngine;

public class NoDebug {

	public static float sDebugLineWidths = 1f;

	#region CONSOLE

	/// <summary>
	/// Puts "  |  " between arguments and nothing after the last, so Log(1, "a") prints "1  |  a";
	/// no arguments logs an empty line.
	/// </summary>
	public static void Log (params object[] inObjects) {
		string st = string.Empty;
		for (int i = 0; i < inObjects.Length; i++) {
			if (i == inObjects.Length-1) {
				st += inObjects [i];
			} else {
				st += inObjects [i] + "  |  ";
			}
		}

		Debug.Log (st);
	}

	#endregion

	#region STATIC GIZMOS

	public static void DrawCircle(Vector3 inPos, Vector3 inUp, Vector3 inRight, float inSize, Color inColor, int inCount=16) {
		// With the default 16 segments, incr is 22.5 degrees; each step turns inUp about inRight
		// and draws a chord from the previous point, so the last chord closes the ring.
		float incr = 360f / inCount;

		Vector3 last = inPos + (inUp*inSize);
		Vector3 current;

		Gizmos.color = inColor;

		for (int i = 0; i < inCount; i++) {
			inUp = NoUtil.RotateVector (incr, inUp, inRight);
			current = inPos + (inUp * inSize);

			Gizmos.DrawLine (last, current);

			last = current;
		}
	}

	public static void DrawLocator(Vector3 inPos, float inSize) {
		DrawLocator (inPos, inSize, Color.grey);
	}
	/// <summary>
	/// Draws a green +Y line and a red +X line from inPos, then a diamond in inColor through +X,
	/// -Y, -X and +Y in the world XY plane; inPos and pos are walked as cursors between lines.
	/// </summary>
	public static void DrawLocator(Vector3 inPos, float inSize, Color inColor) {
		Vector3 pos = inPos;

		Gizmos.color = Color.green;
		pos.y += inSize;
		Gizmos.DrawLine (inPos, pos);

		pos.y -= inSize;
		Gizmos.color = Color.red;
		pos.x += inSize;
		Gizmos.DrawLine (inPos, pos);

		Gizmos.color = inColor;
		inPos.y -= inSize;
		Gizmos.DrawLine (pos, inPos);

		pos.x -= inSize * 2;
		Gizmos.DrawLine (pos, inPos);

		inPos.y += inSize * 2;
		Gizmos.DrawLine (pos, inPos);

		pos.x += inSize * 2;
		Gizmos.DrawLine (pos, inPos);

		// Colour is reset so later gizmo calls don't inherit inColor.
		Gizmos.color = Color.white;
	}
	public static void DrawLocator(Transform inTransform, float inSize, Color inColor) {
		DrawLocator (inTransform.up, inTransform.right, inTransform.position, inSize, inColor);
	}
	/// <summary>
	/// Same shape as the world-axis overload, built from the given up and right vectors so it
	/// follows an object's orientation.
	/// </summary>
	public static void DrawLocator(Vector3 inUp, Vector3 inRight, Vector3 inPos, float inSize, Color inColor) {
		Vector3 start = inPos;
		Vector3 end = inPos;

		Gizmos.color = Color.green;
		end = start + (inSize * inUp);
		Gizmos.DrawLine (start, end);

		Gizmos.color = Color.red;
		end = start + (inSize * inRight);
		Gizmos.DrawLine (start, end);

		Gizmos.color = inColor;
		start = inPos + (inSize * -inRight);
		end   = inPos + (inSize *  inUp   );
		Gizmos.DrawLine (start, end);

		start = inPos + (inSize * inRight);
		Gizmos.DrawLine (end, start);

		end = inPos + (inSize * -inUp);
		Gizmos.DrawLine (start, end);

		start = inPos + (inSize * -inRight);
		Gizmos.DrawLine (end, start);

		Gizmos.color = Color.white;
	}

	#region TRAJECTORIES

	public static void DrawTrajectory(Vector3 inPos, Vector3 inVel, float inTime, Vector3 inGravity, Color inColor, 
		bool inIsDrawPoint, float inPointTime, Color inPointColor, float inPointSize) {
		bool pointRendered = false;
		// A fixed step of about 1/60 s: inTime 1 gives (int)(1/0.01666) = 60 segments.
		float dt = 0.01666f;
		float pointTime = 0;
		int iterations = (int)(inTime/dt);

		Gizmos.color = inColor;
		Vector3 trans0 = inPos;
		Vector3 trans1 = inPos;
		for (int i = 0; i < iterations; i++) {
			// Explicit Euler: velocity picks up gravity before the position advances, each step.
			inVel = inVel + inGravity * dt;
			trans1 = trans0 + inVel * dt;
			
			Gizmos.DrawLine(trans0, trans1);
			
			trans0 = trans1;

			if (inIsDrawPoint && !pointRendered) {
				pointTime += dt;
				// The marker is drawn once, at the first step whose accumulated time passes
				// inPointTime; if inPointTime is not below the drawn span, it never appears.
				if (pointTime > inPointTime) {
					DrawLocator (trans0, inPointSize, inPointColor);
					pointRendered = true;
				}
			}
			
		}
		Gizmos.color = Color.white;
	}

	#endregion

	#region ARROWS

	public static void DrawArrow (Vector3 inStartPos, Vector3 inEndPos, Vector3 inUp, float inHeadSize, Color inColor, bool isFlatLined = false) {
		Gizmos.color = inColor;

		Gizmos.DrawLine (inStartPos, inEndPos);

		// Unit direction from start toward end, scaled to the head length.
		Vector3 newVec = Vector3.Normalize (inStartPos - inEndPos) * -inHeadSize;

		// The two rays at +45 and then a further -90 degrees straddle the shaft, with their tips
		// at inStartPos.
		newVec = NoUtil.RotateVector (45, newVec, inUp);

		Gizmos.DrawRay (inStartPos, newVec);

		newVec = NoUtil.RotateVector (-90, newVec, inUp);

		Gizmos.DrawRay (inStartPos, newVec);

		if (isFlatLined) {
			// A further -45 and then 180 turns the ray to lie across the shaft, adding a
			// perpendicular bar at the head.
			newVec = NoUtil.RotateVector (-45, newVec, inUp);
			Gizmos.DrawRay (inStartPos, newVec);
			
			newVec = NoUtil.RotateVector (180, newVec, inUp);

			Gizmos.DrawRay (inStartPos, newVec);
		}
	}


	/// <summary>
	/// The shaft runs from inPos backward along -inDir; inDir is not normalized, so the head rays
	/// scale with its length times inHeadSize.
	/// </summary>
	public static void DrawArrow (Vector3 inPos, Vector3 inDir, Vector3 inUp, float inHeadSize, float inLength, Color inColor, bool isFlatLined = false) {
		Gizmos.color = inColor;
		Gizmos.DrawLine (inPos, inPos + (-inDir * inLength));

		Vector3 newPos = -inDir;

		newPos = NoUtil.RotateVector (45, newPos, inUp);

		Gizmos.DrawLine (inPos, inPos + (newPos * inHeadSize));

		newPos = NoUtil.RotateVector (-90, newPos, inUp);

		Gizmos.DrawLine (inPos, inPos + (newPos * inHeadSize));

		if (isFlatLined) {
			newPos = NoUtil.RotateVector (-45, newPos, inUp);

			Gizmos.DrawLine (inPos, inPos + (newPos * inHeadSize));
			
			newPos = NoUtil.RotateVector (180, newPos, inUp);
			
			Gizmos.DrawLine (inPos, inPos + (newPos * inHeadSize));
		}
	}

	#endregion

	#endregion

	#region IMGUI

	public static void GuiBox (int inWidth, int inHeight, string inContent) {
		GUILayout.Box (inContent, 
		               GUILayout.Width(inWidth),
		               GUILayout.Height(inHeight)
		);
	}
	public static bool GuiButton (int inWidth, int inHeight, string inContent) {
		if (GUILayout.Button (inContent, 
		                      GUILayout.Width(inWidth), 
		                      GUILayout.Height(inHeight)
		)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Copies the params into a new array of the same length and order.
	/// </summary>
	public static GUILayoutOption[] GuiOptionsArray (params GUILayoutOption[] inOptions) {
		GUILayoutOption[] optionArray = new GUILayoutOption[inOptions.Length];
		for (int i = 0; i < inOptions.Length; i++) {
			optionArray [i] = inOptions [i];
		}
		return optionArray;
	}

	#endregion
}
