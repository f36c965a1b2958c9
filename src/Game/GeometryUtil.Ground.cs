using UnityEngine;

namespace Game
{
	internal static partial class GeometryUtil
	{
		/// <summary>
		/// The point on the court's plane: x stays x, z becomes y.
		/// </summary>
		internal static Vector2 ToGroundPlane(Vector3 a_point)
		{
			return new Vector2(a_point.x, a_point.z);
		}

		/// <summary>
		/// The vector with no height.
		/// </summary>
		internal static Vector3 Flatten(Vector3 a_vector)
		{
			return new Vector3(a_vector.x, 0f, a_vector.z);
		}

		internal static Vector3 WithHeight(Vector3 a_vector, float a_height)
		{
			return new Vector3(a_vector.x, a_height, a_vector.z);
		}

		/// <summary>
		/// Whether the point lies, on the court's plane, in the rectangle of those two corners.
		/// </summary>
		internal static bool IsInArea(Vector3 a_point, Vector3 a_corner, Vector3 a_otherCorner)
		{
			return a_point.x >= Mathf.Min(a_corner.x, a_otherCorner.x) && a_point.x <= Mathf.Max(a_corner.x, a_otherCorner.x)
				&& a_point.z >= Mathf.Min(a_corner.z, a_otherCorner.z) && a_point.z <= Mathf.Max(a_corner.z, a_otherCorner.z);
		}
	}
}
