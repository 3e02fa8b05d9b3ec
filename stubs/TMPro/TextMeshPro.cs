// Stand-in for TextMesh Pro (namespace TMPro, its old API): text objects that keep their text, colour, font and layout settings.
using System;
using UnityEngine;

namespace TMPro
{
	public enum AlignmentTypes { Left, Center, Right, Justified }

	public enum AnchorPositions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, BaseLine }

	/// <summary>A font asset.</summary>
	public class TextMeshProFont : ScriptableObject { }

	/// <summary>What the last layout of the text found; here only the number of lines.</summary>
	public class TMP_TextInfo
	{
		public int lineCount;
	}

	/// <summary>
	/// A text in the 3D scene. It draws through a MeshRenderer on its object, added on Awake (or when
	/// renderer is first asked for) if the object has none. There is no layout: the lines are those of
	/// the text's explicit line breaks.
	/// </summary>
	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField] string m_text = "";
		[SerializeField] Color m_color = Color.white;
		[SerializeField] float m_fontSize = 36f;
		[SerializeField] TextMeshProFont m_font;
		[SerializeField] AlignmentTypes m_alignment = AlignmentTypes.Left;
		[SerializeField] AnchorPositions m_anchor = AnchorPositions.TopLeft;
		[SerializeField] bool m_richText = true;
		[SerializeField] bool m_enableKerning;
		[NonSerialized] TMP_TextInfo info;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>The vertex colour; alpha 0..1.</summary>
		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public TextMeshProFont font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		public AlignmentTypes alignment
		{
			get { return m_alignment; }
			set { m_alignment = value; }
		}

		public AnchorPositions anchor
		{
			get { return m_anchor; }
			set { m_anchor = value; }
		}

		public bool richText
		{
			get { return m_richText; }
			set { m_richText = value; }
		}

		public bool enableKerning
		{
			get { return m_enableKerning; }
			set { m_enableKerning = value; }
		}

		/// <summary>The sorting of the object's renderer.</summary>
		public int sortingLayerID
		{
			get { return renderer.sortingLayerID; }
			set { renderer.sortingLayerID = value; }
		}

		public int sortingOrder
		{
			get { return renderer.sortingOrder; }
			set { renderer.sortingOrder = value; }
		}

		/// <summary>The object's renderer; a MeshRenderer is added if the object has none yet.</summary>
		public new Renderer renderer
		{
			get
			{
				EnsureRenderer();
				return base.renderer;
			}
		}

		/// <summary>The layout of the current text: lineCount is 0 for an empty text, else 1 plus its line breaks.</summary>
		public TMP_TextInfo textInfo
		{
			get
			{
				if (info == null) info = new TMP_TextInfo();
				info.lineCount = CountLines(m_text);
				return info;
			}
		}

		/// <summary>Lays the text out now; textInfo always follows the current text here.</summary>
		public void ForceMeshUpdate() { }

		void Awake() { EnsureRenderer(); }

		void EnsureRenderer()
		{
			GameObject go = gameObject;
			if (go != null && !go.destroyed && go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
		}

		static int CountLines(string s)
		{
			if (string.IsNullOrEmpty(s)) return 0;
			int lines = 1;
			foreach (char c in s)
				if (c == '\n') lines++;
			return lines;
		}
	}
}
