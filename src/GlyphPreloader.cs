/*
 * Component that survives scene loads and, across many frames, asks each configured font to
 * rasterize its listed characters into its texture at the given size and style.
 */
using UnityEngine;
using System.Collections;

public class GlyphPreloader : MonoBehaviour
{
	public float maxFrameDuration = 16 / 1000.0f;

	[SerializeField]
	private GlyphData[] glyphData;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private IEnumerator Start()
	{
		for (int i = 0; i < glyphData.Length; ++i) {
			GlyphData g = glyphData[i];
			Font font = g.font;
			int size = g.size;
			FontStyle style = g.style;
			string glyphs = g.glyphs;

			for (int l = 0; l < glyphs.Length; ++l)
			{
				font.RequestCharactersInTexture(glyphs[l].ToString(), size, style);
				// Waits one frame after each character, so a ten-character string takes ten frames
				// to request.
				yield return null;
			}
		}
	}

	[System.Serializable]
	private struct GlyphData
	{
		public Font font;
		public int size;
		public FontStyle style;
		public string glyphs;
	}
}
