/*
 * Maps each MvpKind to a crown color and a short label, using its enum value as the array index.
 */
using UnityEngine;

namespace RENLEZA.Championship.FinalResult
{
	/// <summary>
	/// MvpKind の表示（王冠の色と部門名）
	/// </summary>
	public static class MvpKindExtension
	{
		/// <summary>
		/// Both arrays follow MvpKind order. A new kind needs an entry in each, or the lookup
		/// throws IndexOutOfRangeException.
		/// </summary>
		private static readonly Color[] s_colors =
		{
			new Color(1.0f, 0.84f, 0.0f),
			new Color(0.9f, 0.3f, 0.3f),
			new Color(0.3f, 0.8f, 0.4f),
			new Color(0.3f, 0.6f, 1.0f),
			new Color(0.7f, 0.4f, 0.9f),
		};

		private static readonly string[] s_names = { "PTS", "REB", "AST", "STL", "BLK" };

		public static Color GetColor(this MvpKind kind)
		{
			return s_colors[(int)kind];
		}

		public static string GetName(this MvpKind kind)
		{
			return s_names[(int)kind];
		}
	}
}
