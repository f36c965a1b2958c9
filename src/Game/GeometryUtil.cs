/*
 * Holds shared geometry helpers; CenterPivot builds a new midpoint vector on each read.
 */
using UnityEngine;

namespace Game
{
	internal static partial class GeometryUtil
	{
		private static string[] counterNames;

		internal static Vector2 CenterPivot => new Vector2(0.5f, 0.5f);
	}
}
