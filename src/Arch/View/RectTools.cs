using UnityEngine;

namespace DraneTro.Arch.View
{
	public static class RectTools
	{
		public enum Corner
		{
			TopLeft,
			TopCenter,
			MiddleLeft
		}

		/// <summary>
		/// The anchored position that puts the given corner of a rect with this pivot and size at
		/// position.
		/// </summary>
		public static Vector2 CornerPositionToAnchored(Vector2 position, Vector2 pivot, Vector2 size, Corner corner)
		{
			Vector2 point;
			switch (corner)
			{
			case Corner.TopLeft: point = new Vector2(0f, 1f); break;
			case Corner.TopCenter: point = new Vector2(0.5f, 1f); break;
			default: point = new Vector2(0f, 0.5f); break;
			}
			return new Vector2(position.x + (pivot.x - point.x) * size.x, position.y + (pivot.y - point.y) * size.y);
		}

		public static bool IsStretchAnchors(float min, float max)
		{
			return min == 0f && max == 1f;
		}

		public static void SetCenterAnchors(out float min, out float max)
		{
			min = max = 0.5f;
		}

		public static void SetStretchAnchors(out float min, out float max)
		{
			min = 0f;
			max = 1f;
		}
	}
}
