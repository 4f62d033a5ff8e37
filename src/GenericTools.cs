/*
 * Cubic Bezier helpers for the fish jump paths: evaluation, building a curve from a route's first
 * four children, length by sampling, gizmo drawing, stepping along a curve by distance, and
 * nearest-point search. Curves travel as the Bezier value struct, so methods that update one take
 * it by ref.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GenericTools {
	/// <summary>
	/// lastLerp is progress from 0 to 1, length comes from CalculateBezierLength, and initialized
	/// marks a built curve.
	/// </summary>
	public struct Bezier {
		public bool  initialized;
		public float lastLerp;
		public float length;

		public Vector3 startPoint;
		public Vector3 startControl;

		public Vector3 endControl;
		public Vector3 endPoint;
	}

	public static Vector3 GetBezierPosition(Transform route, float lerp) { return GetBezierPosition(BezierFromRoute(route), lerp); }

	public static Vector3 GetBezierPosition(Vector3 startPoint, Vector3 startControl, Vector3 endControl, Vector3 endPoint, float lerp) {
		// Cubic Bernstein form: lerp 0 gives startPoint, 1 gives endPoint, and 0.5 weights the
		// ends 1/8 each and the controls 3/8 each.
		return (Mathf.Pow(1f - lerp, 3) * startPoint +
		        3 * Mathf.Pow(1f - lerp, 2) * lerp * startControl +
		        3 * (1f - lerp) * Mathf.Pow(lerp, 2) * endControl +
		        Mathf.Pow(lerp, 3) * endPoint);
	}

	public static Vector3 GetBezierPosition(Bezier bezier, float lerp) { return GetBezierPosition(bezier.startPoint, bezier.startControl, bezier.endControl, bezier.endPoint, lerp); }

	/// <summary>
	/// Children 0 to 3 of route are read as start, start control, end control and end, so a route
	/// needs at least four.
	/// </summary>
	public static Bezier BezierFromRoute(Transform route) {
		Bezier newBezier = new Bezier();
		newBezier.startPoint   = route.GetChild(0).position;
		newBezier.startControl = route.GetChild(1).position;
		newBezier.endControl   = route.GetChild(2).position;
		newBezier.endPoint     = route.GetChild(3).position;

		CalculateBezierLength(ref newBezier);
		newBezier.initialized = true;
		return newBezier;
	}

	public static void DrawBezier(Bezier bezier, float stepSize = 0.05f) {
		float   lerp  = 0f;
		Vector3 start = GetBezierPosition(bezier, lerp);
		while (lerp < 1f) {
			lerp = Mathf.Clamp01(lerp + stepSize);
			Vector3 end = GetBezierPosition(bezier, lerp);
			Gizmos.DrawLine(start, end);
			start = end;
		}
	}

	/// <summary>
	/// Sums straight chords over steps of 0.05, about 20 of them, so the result is never longer
	/// than the true curve.
	/// </summary>
	public static void CalculateBezierLength(ref Bezier bezier) {
		Vector3 last = GetBezierPosition(bezier, 0f);

		float stepSize        = 0.05f;
		float lerp            = 0f;
		float totalBezierDist = 0f;

		while (lerp < 1f) {
			lerp = Mathf.Clamp01(lerp + stepSize);
			var pos = GetBezierPosition(bezier, lerp);
			totalBezierDist += Vector3.Distance(last, pos);
			last            =  pos;
		}

		bezier.length = totalBezierDist;
	}

	/// <summary>
	/// Walks forward in 0.05 steps, measuring each sample's distance from the start point, and
	/// keeps the farthest one within maxDistanceDelta; the first sample beyond that ends the walk.
	/// If even the first step is too far, the start position is returned and lastLerp becomes
	/// startLerp.
	/// </summary>
	public static Vector3 MoveAlongBezier(ref Bezier bezier, float startLerp, float maxDistanceDelta) {
		float stepLerp     = startLerp;
		float stepSize     = 0.05f;
		Vector3 lastPos = GetBezierPosition(bezier, startLerp);
		Vector3 pos     = lastPos;
		float bestDistance = 0f;
		float bestLerp = startLerp;
		while (stepLerp < 1f) {
			stepLerp = Mathf.Clamp01(stepLerp + stepSize);
			var tempPos = GetBezierPosition(bezier, stepLerp);
			float delta   = Vector3.Distance(lastPos, tempPos);
			if (delta > bestDistance) {
				if (delta > maxDistanceDelta) {
					break;
				}

				pos = tempPos;
				bestDistance = delta;
				bestLerp = stepLerp;
			}
		}

		bezier.lastLerp = bestLerp;
		return pos;
	}

	/// <summary>
	/// Brute-force search over about 1/stepSize samples, 10000 by default; on ties the earliest
	/// lerp wins.
	/// </summary>
	public static float GetClosestLerp(Bezier bezier, Vector3 position, float stepSize = 0.0001f) {
		float closestDistance = Vector3.Distance(position, GetBezierPosition(bezier, 0f));
		float closestLerp     = 0f;
		float lerp            = 0;
		while (lerp < 1f) {
			lerp = Mathf.Clamp01(lerp + stepSize);
			var lerpPos = GetBezierPosition(bezier, lerp);
			var dist    = Vector3.Distance(position, lerpPos);
			if (dist < closestDistance) {
				closestDistance = dist;
				closestLerp     = lerp;
			}
		}

		return closestLerp;
	}

	/// <summary>
	/// Like MoveAlongBezier but toward targetLerp in either direction with clamped steps, returning
	/// only the position; equal start and target return the start position.
	/// </summary>
	public static Vector3 MoveTowardsLerp(Bezier bezier, float startLerp, float targetLerp, float maxDistanceDelta, float stepSize = 0.001f) {
		float sign     = Mathf.Sign(targetLerp - startLerp);
		float newLerp = startLerp;
		Vector3 lastPos    = GetBezierPosition(bezier, startLerp);
		Vector3 pos        = lastPos;
		float bestDistance = 0f;
		if (sign > 0) {
			while (newLerp < targetLerp) {
				newLerp = Mathf.Clamp(newLerp + stepSize * sign, startLerp, targetLerp);
				Vector3 tempPos = GetBezierPosition(bezier, newLerp);
				float delta   = Vector3.Distance(lastPos, tempPos);
				if (delta > bestDistance) {
					if (delta > maxDistanceDelta) {
						break;
					}

					pos          = tempPos;
					bestDistance = delta;
				}
			}
		} else {
			while (newLerp > targetLerp) {
				newLerp = Mathf.Clamp(newLerp + stepSize * sign, targetLerp, startLerp);
				Vector3 tempPos = GetBezierPosition(bezier, newLerp);
				float delta   = Vector3.Distance(lastPos, tempPos);
				if (delta > bestDistance) {
					if (delta > maxDistanceDelta) {
						break;
					}

					pos          = tempPos;
					bestDistance = delta;
				}
			}
		}
		
		return pos;
	}

	/// <summary>
	/// Compares by UnityEngine.Object equality and returns the first match's position, or -1; every
	/// element must be a UnityEngine.Object or the cast throws.
	/// </summary>
	public static int GetIndexOf(IEnumerable enumerable, Object item) {
		int index = -1;

		foreach (var e in enumerable) {
			index++;
			if ((Object) e == item) return index;
		}

		return -1;
	}
}
