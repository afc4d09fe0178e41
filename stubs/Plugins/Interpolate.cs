// Stand-in for the third-party easing script: easing functions applied to floats and vectors.
using UnityEngine;

public static class Interpolate
{
	public enum EaseType
	{
		EaseOutCubic
	}

	/// <summary>
	/// An easing curve: the value after elapsedTime of duration, going from start by distance.
	/// </summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		switch (type)
		{
			default:
				return EaseOutCubic;
		}
	}

	/// <summary>
	/// Eases each component of a vector from start by distance; elapsedTime past duration gives
	/// start + distance.
	/// </summary>
	public static Vector3 Ease(Function ease, Vector3 start, Vector3 distance, float elapsedTime, float duration)
	{
		start.x = ease(start.x, distance.x, elapsedTime, duration);
		start.y = ease(start.y, distance.y, elapsedTime, duration);
		start.z = ease(start.z, distance.z, elapsedTime, duration);
		return start;
	}

	/// <summary>
	/// Cubic ease-out: fast at first, slowing to a stop. t = elapsed / duration (at most 1),
	/// value = start + distance * ((t - 1)^3 + 1). For example t = 0.1 gives 27.1% of the way.
	/// </summary>
	private static float EaseOutCubic(float start, float distance, float elapsedTime, float duration)
	{
		float t = (elapsedTime > duration) ? 1.0f : elapsedTime / duration;
		t -= 1.0f;
		return start + distance * (t * t * t + 1.0f);
	}
}
