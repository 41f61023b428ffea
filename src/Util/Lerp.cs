/*
 * Interpolation helpers: each curve turns ratio into an eased fraction and passes it to Linear,
 * which returns from + (to - from) * fraction. Only LinearMaxRatioOne clamps ratio, and only from
 * above, so other ratios outside 0 to 1 extrapolate.
 */
using UnityEngine;

namespace Util
{
	/// <summary>
	/// 補間。ratio は 0 で from、1 で to（Linear 以外の曲線も同じ）。
	/// </summary>
	public static class Lerp
	{
		public static float Linear(float ratio, float from, float to)
		{
			return from + (to - from) * ratio;
		}

		public static Vector3 Linear(float ratio, Vector3 from, Vector3 to)
		{
			return new Vector3(Linear(ratio, from.x, to.x), Linear(ratio, from.y, to.y), Linear(ratio, from.z, to.z));
		}

		/// <summary>ratio を 1 で止める直線補間</summary>
		public static Vector3 LinearMaxRatioOne(float ratio, Vector3 from, Vector3 to)
		{
			return Linear(Mathf.Min(ratio, 1f), from, to);
		}

		public static float EaseOutQuad(float ratio, float from, float to)
		{
			// For example, ratio 0.5 gives 1 - 0.25 = 0.75 of the way.
			return Linear(1f - (1f - ratio) * (1f - ratio), from, to);
		}

		public static float EaseOutQuart(float ratio, float from, float to)
		{
			return Linear(1f - Mathf.Pow(1f - ratio, 4f), from, to);
		}

		public static float EaseOutQnt(float ratio, float from, float to)
		{
			return Linear(1f - Mathf.Pow(1f - ratio, 5f), from, to);
		}

		public static Vector3 EaseOutQnt(float ratio, Vector3 from, Vector3 to)
		{
			return Linear(1f - Mathf.Pow(1f - ratio, 5f), from, to);
		}

		public static float EaseInOutCubic(float ratio, float from, float to)
		{
			// Cubic ease-in up to 0.5, mirrored after it. 0.25 gives 0.0625, 0.75 gives 1 - 0.125
			// / 2 = 0.9375, and both halves give 0.5 at 0.5.
			float t = ratio < 0.5f ? 4f * ratio * ratio * ratio : 1f - Mathf.Pow(2f - 2f * ratio, 3f) / 2f;
			return Linear(t, from, to);
		}

		/// <summary>control を通る二次ベジェ曲線</summary>
		public static Vector3 BezierCurveQuad(float ratio, Vector3 start, Vector3 end, Vector3 control)
		{
			// Interpolates along start-to-control and control-to-end, then between those two
			// points. At ratio 0.5 the result is 0.25 * start + 0.5 * control + 0.25 * end.
			return Linear(ratio, Linear(ratio, start, control), Linear(ratio, control, end));
		}
	}
}
