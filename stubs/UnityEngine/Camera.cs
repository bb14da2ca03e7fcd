// Stand-in for UnityEngine.Camera (the engine's view): nothing is rendered; the projection maths
// (a plain perspective or orthographic view from the transform, over Screen's size) serve the
// code's picking and framing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>Vertical, in degrees.</summary>
		public float fieldOfView { get { return this.m_FieldOfView; } set { this.m_FieldOfView = value; } }
		public bool orthographic { get { return this.m_Orthographic; } set { this.m_Orthographic = value; } }
		/// <summary>Half the view's height in world units.</summary>
		public float orthographicSize { get { return this.m_OrthographicSize; } set { this.m_OrthographicSize = value; } }
		/// <summary>The part of the screen drawn into, 0..1 each way.</summary>
		public Rect rect { get { return this.m_Rect; } set { this.m_Rect = value; } }

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (!camera.enabled) continue;
					if (camera.tag == "MainCamera") return camera;
					if (first == null) first = camera;
				}
				return first;
			}
		}

		private Rect PixelRect
		{
			get { return new Rect(this.m_Rect.xMin * Screen.width, this.m_Rect.yMin * Screen.height, this.m_Rect.width * Screen.width, this.m_Rect.height * Screen.height); }
		}

		private float Aspect
		{
			get
			{
				Rect pixel_rect = this.PixelRect;
				return pixel_rect.height > 0f ? pixel_rect.width / pixel_rect.height : 1f;
			}
		}

		private float TanHalfFieldOfView { get { return (float)Math.Tan(this.m_FieldOfView * Mathf.Deg2Rad / 2f); } }

		/// <summary>From (0,0) bottom left to (1,1) top right of the camera's rect; z is ignored.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			float nx = position.x * 2f - 1f;
			float ny = position.y * 2f - 1f;
			Quaternion rotation = this.transform.rotation;
			if (this.m_Orthographic)
			{
				Vector3 offset = new Vector3(nx * this.m_OrthographicSize * this.Aspect, ny * this.m_OrthographicSize, 0f);
				return new Ray(this.transform.position + rotation * offset, rotation * Vector3.forward);
			}
			float tan = this.TanHalfFieldOfView;
			return new Ray(this.transform.position, rotation * new Vector3(nx * tan * this.Aspect, ny * tan, 1f));
		}

		/// <summary>In pixels from the bottom left of the screen; z is ignored.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect pixel_rect = this.PixelRect;
			return this.ViewportPointToRay(new Vector3((position.x - pixel_rect.xMin) / pixel_rect.width, (position.y - pixel_rect.yMin) / pixel_rect.height, 0f));
		}

		/// <summary>Pixels from the bottom left of the screen; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
			float half_width, half_height;
			if (this.m_Orthographic)
			{
				half_height = this.m_OrthographicSize;
				half_width = half_height * this.Aspect;
			}
			else
			{
				float depth = Math.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
				half_height = this.TanHalfFieldOfView * depth;
				half_width = half_height * this.Aspect;
			}
			Rect pixel_rect = this.PixelRect;
			return new Vector3(pixel_rect.xMin + pixel_rect.width * (0.5f + 0.5f * local.x / half_width), pixel_rect.yMin + pixel_rect.height * (0.5f + 0.5f * local.y / half_height), local.z);
		}
	}
}
