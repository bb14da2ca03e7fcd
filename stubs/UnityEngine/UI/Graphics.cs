// Stands in for the uGUI graphics UnityEngine.UI.Graphic, Text, Image, RawImage and Mask:
// they keep their values and draw nothing. A colour tint (CrossFadeColor) goes, as in the
// engine, to the CanvasRenderer and is shown at once.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material defaultMaterial;

		public Color color = Color.white;

		[SerializeField]
		private Material m_Material;

		// Without a material of its own the graphic uses one default shared by all graphics.
		public virtual Material material
		{
			get
			{
				if (this.m_Material != null)
				{
					return this.m_Material;
				}

				if (defaultMaterial == null)
				{
					defaultMaterial = new Material { name = "Default UI Material" };
				}

				return defaultMaterial;
			}
			set { this.m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return this.GetComponent<RectTransform>(); }
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CanvasRenderer canvas_renderer = this.GetComponent<CanvasRenderer>();
			if (!useAlpha)
			{
				targetColor.a = canvas_renderer.GetColor().a;
			}

			canvas_renderer.SetColor(targetColor);
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Mask : UIBehaviour
	{
	}
}
