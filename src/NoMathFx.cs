using UnityEngine;

/// <summary>
/// Easing between two values; each gives inStart at t = 0 and inEnd at t = 1.
/// </summary>
public static class NoMathFx
{
	/// <summary>
	/// Eases out: fast at first, slowing into the end.
	/// </summary>
	public static float Sinerp(float inStart, float inEnd, float inT)
	{
		return Mathf.Lerp(inStart, inEnd, Mathf.Sin(inT * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// Eases in: slow at first, speeding into the end.
	/// </summary>
	public static float Coserp(float inStart, float inEnd, float inT)
	{
		return Mathf.Lerp(inStart, inEnd, 1.0f - Mathf.Cos(inT * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// Overshoots past inEnd, then settles back on it.
	/// </summary>
	public static float Berp(float inStart, float inEnd, float inT)
	{
		const float kOvershoot = 1.70158f;
		float t = Mathf.Clamp01(inT) - 1.0f;
		float value = 1.0f + (kOvershoot + 1.0f) * t * t * t + kOvershoot * t * t;
		return inStart + (inEnd - inStart) * value;
	}
}
