using UnityEngine;

public static class Mathematik
{
	/// <summary>
	/// True when both have the same Mathf.Sign; zero counts as positive.
	/// </summary>
	public static bool HaveTheSameSign(float a, float b)
	{
		return Mathf.Sign(a) == Mathf.Sign(b);
	}

	/// <summary>
	/// The point at angleDeg (degrees, counter-clockwise from +x) on a circle of that radius.
	/// </summary>
	public static Vector2 GetPositionInRadius(float radius, float angleDeg)
	{
		float angle = angleDeg * Mathf.Deg2Rad;
		return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
	}
}
