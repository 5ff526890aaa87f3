using UnityEngine;

// Small maths of the game: smooth approach of values and angles, distances, angles in degrees/radians
public static class H_math
{
	public const float PI = 3.14159274f;
	public const float PI2 = PI * 2f;
	public const float PI05 = PI * 0.5f;

	public static readonly Quaternion ZeroAngle = Quaternion.identity;

	// game time (stops on pause / slow-mo) or real time
	static float TimeFactor(bool timeScaled)
	{
		return timeScaled ? Time.deltaTime : Time.unscaledDeltaTime;
	}

	// moves value towards target by speed per second, without passing it
	public static void Fade(ref float value, float target, float speed, bool timeScaled = true)
	{
		value = Mathf.MoveTowards(value, target, speed * TimeFactor(timeScaled));
	}

	// Fade by real time
	public static void FadeTF(ref float value, float target, float speed)
	{
		Fade(ref value, target, speed, false);
	}

	// smooth approach: at 60 fps each frame value = (value * keep + target) / total
	public static void Flow(ref float value, float target, float keep, float total, bool timeScaled = true)
	{
		value = target + (value - target) * FlowRest(keep, total, timeScaled);
	}

	public static void Flow(ref float value, float target, float keep)
	{
		Flow(ref value, target, keep, keep + 1f);
	}

	// Flow for an angle in degrees, the short way round
	public static void AngularFlow_GRAD(ref float angle, float target, float keep, float total, bool timeScaled = true)
	{
		angle += Mathf.DeltaAngle(angle, target) * (1f - FlowRest(keep, total, timeScaled));
	}

	public static void AngularFlow_GRAD(ref float angle, float target, float keep)
	{
		AngularFlow_GRAD(ref angle, target, keep, keep + 1f);
	}

	static float FlowRest(float keep, float total, bool timeScaled)
	{
		return Mathf.Pow(keep / total, TimeFactor(timeScaled) * 60f);
	}

	// step (+-step, radians) to turn from one angle to the other; 0 when they are already within step
	public static float AngularInterpol_RAD_noTimeFactor(float from, float to, float step)
	{
		float diff = Mathf.Repeat(to - from + PI, PI2) - PI;
		if (diff > step) return step;
		if (diff < -step) return -step;
		return 0f;
	}

	// direction from point 2 to point 1, in radians, as a yaw: 0 along +y (world z), PI05 along +x
	// (a skeleton turns to GetAngle2D(itself, target) + 180 to face its target, a telegraph finds a ship in its cone at GetAngle2D(ship, itself))
	public static float GetAngle2D(float x1, float y1, float x2, float y2)
	{
		return (float)System.Math.Atan2(x1 - x2, y1 - y2);
	}

	// turns the vector (x, z) into the local space of an object turned by angle (radians)
	public static void RotPointInLocalSpace_optSinCos(ref float x, ref float z, float angle)
	{
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);
		float nx = x * cos + z * sin;
		z = z * cos - x * sin;
		x = nx;
	}

	public static float FindDistance2D(Vector2 a, Vector2 b)
	{
		return (float)System.Math.Sqrt((a - b).sqrMagnitude);
	}

	// _opt: squared distance, no root
	public static float FindDistance2D_opt(Vector2 a, Vector2 b)
	{
		return (a - b).sqrMagnitude;
	}

	public static float FindDistance3D(Vector3 a, Vector3 b)
	{
		return (a - b).magnitude;
	}

	public static float FindDistance3D_opt(Vector3 a, Vector3 b)
	{
		return (a - b).sqrMagnitude;
	}

	public static float GRADsin(float degrees)
	{
		return Mathf.Sin(degrees * Mathf.Deg2Rad);
	}

	public static float GRADcos(float degrees)
	{
		return Mathf.Cos(degrees * Mathf.Deg2Rad);
	}

	public static float RADsin(float radians)
	{
		return Mathf.Sin(radians);
	}

	public static float RADcos(float radians)
	{
		return Mathf.Cos(radians);
	}
}
