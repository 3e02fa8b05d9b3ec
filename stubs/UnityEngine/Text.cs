// Stand-in for the engine's 3D text (TextMesh) and fonts: the text and its settings are kept; no glyphs are made.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		/// <summary>The font's own size in points (0 for a dynamic font left at its default).</summary>
		public int fontSize { get; set; }
	}

	public sealed class TextMesh : Component
	{
		const int DefaultFontSize = 13;
		const float GlyphWidth = 0.55f;

		public string text { get; set; } = "";
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public bool richText { get; set; } = true;
		public float offsetZ { get; set; }

		/// <summary>
		/// An estimate of the text's box in local space, for Renderer.bounds: one line is
		/// characterSize * fontSize / 10 units high, a glyph a little over half as wide; placed by the anchor.
		/// </summary>
		internal Bounds LocalBounds()
		{
			string shown = text ?? "";
			if (richText) shown = Regex.Replace(shown, "<[^>]*>", "");
			string[] lines = shown.Replace("\r", "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			int size = fontSize > 0 ? fontSize : (font != null && font.fontSize > 0 ? font.fontSize : DefaultFontSize);
			float em = characterSize * size * 0.1f;
			float w = longest * em * GlyphWidth;
			float h = shown.Length == 0 ? 0f : em * (1f + (lines.Length - 1) * lineSpacing);
			int column = (int)anchor % 3, row = (int)anchor / 3;
			float cx = column == 0 ? w * 0.5f : column == 1 ? 0f : -w * 0.5f;
			float cy = row == 0 ? -h * 0.5f : row == 1 ? 0f : h * 0.5f;
			return new Bounds(new Vector3(cx, cy, offsetZ), new Vector3(w, h, 0f));
		}
	}
}
