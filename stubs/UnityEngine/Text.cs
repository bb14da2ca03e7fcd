// Stand-in for the engine's text types (Font, CharacterInfo, FontStyle, TextMesh, TextAnchor,
// TextAlignment) and TextAsset: values are kept, nothing is drawn. A glyph's advance is half the
// font size (14 when the size is 0).
namespace UnityEngine
{
	/// <summary>
	/// Holds its text settings without drawing them. Font answers glyph queries from the size
	/// alone.
	/// </summary>
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
	}

	public struct CharacterInfo
	{
		/// <summary>Pixels to the next glyph.</summary>
		public int advance { get; set; }
	}

	public class Font : Object
	{
		[SerializeField] private Material m_Material;

		public Material material
		{
			get { return this.m_Material ?? (this.m_Material = new Material { name = "Font Material" }); }
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int pixel_size = size > 0 ? size : 14;
			// Unlike Unity, which returns false for a character not yet in the font texture, this
			// always succeeds. The advance rounds up: size 15 gives (15 + 1) / 2 = 8.
			info = new CharacterInfo { advance = (pixel_size + 1) / 2 };
			return true;
		}

		/// <summary>Every glyph is always available.</summary>
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;
		[SerializeField] private FontStyle m_FontStyle;
		[SerializeField] private float m_CharacterSize = 1f;
		[SerializeField] private TextAnchor m_Anchor = TextAnchor.UpperLeft;
		[SerializeField] private TextAlignment m_Alignment = TextAlignment.Left;
		[SerializeField] private Color m_Color = Color.white;

		public string text { get { return this.m_Text; } set { this.m_Text = value; } }
		public Font font { get { return this.m_Font; } set { this.m_Font = value; } }
		public FontStyle fontStyle { get { return this.m_FontStyle; } set { this.m_FontStyle = value; } }
		public float characterSize { get { return this.m_CharacterSize; } set { this.m_CharacterSize = value; } }
		public TextAnchor anchor { get { return this.m_Anchor; } set { this.m_Anchor = value; } }
		public TextAlignment alignment { get { return this.m_Alignment; } set { this.m_Alignment = value; } }
		public Color color { get { return this.m_Color; } set { this.m_Color = value; } }
	}

	public class TextAsset : Object
	{
		private string m_Text;

		public TextAsset(string text)
		{
			this.m_Text = text;
		}

		public string text { get { return this.m_Text; } }
	}
}
