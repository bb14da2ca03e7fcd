// Stand-in for the engine's rendering types (Renderer, MeshRenderer, SpriteRenderer, Sprite, Texture,
// Texture2D, MovieTexture, Material, Mesh, MeshFilter, CombineInstance, Light, Projector,
// ParticleSystem, Canvas, CanvasRenderer, Graphics): they keep the values set on them and draw
// nothing. Texture2D keeps its pixels, so generated textures really hold their colours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		WorldSpace = 2,
	}

	public class Texture : Object
	{
		[SerializeField] private int m_Width = 64;
		[SerializeField] private int m_Height = 64;
		[SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;

		/// <summary>Placeholder textures are 64 x 64.</summary>
		public int width { get { return this.m_Width; } set { this.m_Width = value; } }
		public int height { get { return this.m_Height; } set { this.m_Height = value; } }
		public FilterMode filterMode { get { return this.m_FilterMode; } set { this.m_FilterMode = value; } }
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Row by row from the bottom left; starts fully transparent.</summary>
		private Color[] Pixels
		{
			get
			{
				if (this.pixels == null || this.pixels.Length != this.width * this.height) this.pixels = new Color[this.width * this.height];
				return this.pixels;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < this.width && y < this.height) this.Pixels[y * this.width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			this.SetPixels(0, 0, this.width, this.height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int row = 0; row < blockHeight; row++)
			{
				for (int col = 0; col < blockWidth; col++)
				{
					this.SetPixel(x + col, y + row, colors[row * blockWidth + col]);
				}
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])this.Pixels.Clone();
		}

		/// <summary>Nothing to upload.</summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}
	}

	public class MovieTexture : Texture
	{
		public AudioClip audioClip { get; set; }
		/// <summary>Seconds; placeholder movies last 1 s.</summary>
		public float duration { get; set; } = 1f;

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Sprite : Object
	{
		[SerializeField] private Texture2D m_Texture;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 64f, 64f);
		[SerializeField] private float m_PixelsPerUnit = 100f;

		internal Sprite()
		{
		}

		/// <summary>Placeholder sprites cover a whole 64 x 64 placeholder texture.</summary>
		public Texture2D texture
		{
			get { return this.m_Texture ?? (this.m_Texture = new Texture2D((int)this.m_Rect.xMax, (int)this.m_Rect.yMax) { name = this.name }); }
		}

		public Rect rect { get { return this.m_Rect; } }
		public float pixelsPerUnit { get { return this.m_PixelsPerUnit; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect };
		}
	}

	public class Material : Object
	{
		[SerializeField] private Texture m_MainTexture;
		private Dictionary<string, Color> colorTable = new Dictionary<string, Color>();

		internal Material()
		{
		}

		/// <summary>Copy of another material's values (Renderer.material makes per-renderer copies).</summary>
		internal Material(Material source)
		{
			this.name = source.name + " (Instance)";
			this.m_MainTexture = source.m_MainTexture;
			this.colorTable = new Dictionary<string, Color>(source.colorTable);
		}

		/// <summary>The "_Color" property; white until set.</summary>
		public Color color { get { return this.GetColor("_Color"); } set { this.SetColor("_Color", value); } }
		public Texture mainTexture { get { return this.m_MainTexture; } }

		public Color GetColor(string name)
		{
			Color color;
			return this.colorTable.TryGetValue(name, out color) ? color : Color.white;
		}

		public void SetColor(string name, Color color) { this.colorTable[name] = color; }
		/// <summary>Only colours are kept; nothing reads the other shader values.</summary>
		public void SetFloat(string name, float value) { }
		public void SetInt(string name, int value) { }

		/// <summary>Always ready; nothing is drawn.</summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];

		internal Mesh Copy()
		{
			return new Mesh { name = this.name, vertices = (Vector3[])this.vertices.Clone(), triangles = (int[])this.triangles.Clone(), uv = (Vector2[])this.uv.Clone() };
		}

		/// <summary>Only the uv lists are joined; meshes carry no geometry here.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			List<Vector2> uv_list = new List<Vector2>();
			foreach (CombineInstance instance in combine)
			{
				if (instance.mesh != null) uv_list.AddRange(instance.mesh.uv);
			}
			this.uv = uv_list.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;
		[NonSerialized] private bool ownsMesh;

		public Mesh sharedMesh { get { return this.m_Mesh; } set { this.m_Mesh = value; this.ownsMesh = false; } }

		/// <summary>This filter's own copy of the shared mesh (a new mesh when there is none).</summary>
		public Mesh mesh
		{
			get
			{
				if (!this.ownsMesh || this.m_Mesh == null)
				{
					this.m_Mesh = this.m_Mesh != null ? this.m_Mesh.Copy() : new Mesh();
					this.ownsMesh = true;
				}
				return this.m_Mesh;
			}
			set { this.m_Mesh = value; this.ownsMesh = true; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials = new Material[0];
		[NonSerialized] private bool ownsMaterial;

		public bool enabled { get { return this.m_Enabled; } set { this.m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return this.m_Materials.Length > 0 ? this.m_Materials[0] : null; }
			set { this.SetFirstMaterial(value); this.ownsMaterial = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])this.m_Materials.Clone(); }
			set { this.m_Materials = (Material[])value.Clone(); this.ownsMaterial = false; }
		}

		/// <summary>This renderer's own copy of its first material, made on first use (a new material when it has none).</summary>
		public Material material
		{
			get
			{
				if (!this.ownsMaterial || this.sharedMaterial == null)
				{
					Material shared = this.sharedMaterial;
					this.SetFirstMaterial(shared != null ? new Material(shared) : new Material { name = "Default-Material" });
					this.ownsMaterial = true;
				}
				return this.m_Materials[0];
			}
			set { this.SetFirstMaterial(value); this.ownsMaterial = true; }
		}

		private void SetFirstMaterial(Material value)
		{
			// A new array each time: a clone may share the array with its prefab.
			Material[] materials = new Material[Math.Max(1, this.m_Materials.Length)];
			Array.Copy(this.m_Materials, materials, this.m_Materials.Length);
			materials[0] = value;
			this.m_Materials = materials;
		}

		/// <summary>World box of a unit cube under the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Matrix4x4 m = this.transform.localToWorldMatrix;
				Vector3 size = new Vector3(Math.Abs(m.m00) + Math.Abs(m.m01) + Math.Abs(m.m02), Math.Abs(m.m10) + Math.Abs(m.m11) + Math.Abs(m.m12), Math.Abs(m.m20) + Math.Abs(m.m21) + Math.Abs(m.m22));
				return new Bounds(new Vector3(m.m03, m.m13, m.m23), size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;

		public Sprite sprite { get { return this.m_Sprite; } set { this.m_Sprite = value; } }
		public Color color { get { return this.m_Color; } set { this.m_Color = value; } }
	}

	public class Light : Behaviour
	{
		[SerializeField] private float m_Intensity = 1f;

		public float intensity { get { return this.m_Intensity; } set { this.m_Intensity = value; } }
	}

	public class Projector : Behaviour
	{
		[SerializeField] private Material m_Material;

		public Material material { get { return this.m_Material; } set { this.m_Material = value; } }
	}

	public class ParticleSystem : Component
	{
		/// <summary>Nothing is emitted.</summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

		public RenderMode renderMode { get { return this.m_RenderMode; } set { this.m_RenderMode = value; } }
	}

	public class CanvasRenderer : Component
	{
		private Color color = Color.white;

		public Color GetColor() { return this.color; }
		public void SetColor(Color color) { this.color = color; }
	}

	public static class Graphics
	{
		/// <summary>Nothing is drawn.</summary>
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
		}
	}
}
