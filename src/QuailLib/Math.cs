using UnityEngine;

namespace QuailLib
{
	public static class Math
	{
		// Moves from toward to by the share of the gap that rate closes per second.
		public static float Ease(float from, float to, float deltaTime, float rate) {
			return from + (to - from) * (1f - Mathf.Pow(1f - rate, deltaTime));
		}

		// The point of the ray nearest to the given point; points behind the origin give the origin.
		public static Vector3 NearestPoint(Ray ray, Vector3 point) {
			return ray.origin + ray.direction * Mathf.Max(0f, Vector3.Dot(point - ray.origin, ray.direction));
		}
	}
}
