/*
 * Converts between a perspective camera's vertical field of view, viewing distance and frustum
 * size using height = 2·distance·tan(fov/2), with width obtained by scaling by the aspect ratio
 * clamped to at least 1.
 */
using UnityEngine;

namespace Obrebex
{
	public static class CameraExtensions
	{
		public static float GetDistanceForGivenFrustrumHeight(this Camera cam, float desiredHeight)
		{
			return desiredHeight * 0.5f / (Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad));
		}

		public static float GetDistanceForGivenFrustrumWidth(this Camera cam, float desiredWidth)
		{
			// Portrait aspects below 1 are clamped, so width is treated as height; e.g. fov 90°,
			// aspect 2, width 10 gives 5 / 2 = 2.5.
			return (cam.GetDistanceForGivenFrustrumHeight(desiredWidth) / Mathf.Max(cam.aspect, 1.0f));
		}

		public static float GetFrustrumHeightForGivenDistance(this Camera cam, float frustrumDistance)
		{
			return 2.0f * frustrumDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public static float GetFrustrumWidthForGivenDistance(this Camera cam, float frustrumDistance)
		{
			return (cam.GetFrustrumHeightForGivenDistance(frustrumDistance) * Mathf.Max(cam.aspect, 1.0f));
		}

		public static Plane[] GetFrustrum(this Camera cam)
		{
			return GeometryUtility.CalculateFrustumPlanes(cam);
		}
	}
}
