// Stand-in for the Unity engine: Camera (orthographic maths, rendering that only clears its target) and Screen.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size and dpi are fixed values here, changed only through EngineHost.SetScreen,
		/// whereas Unity reports the real display or window.
		/// </summary>
		internal static int s_Width = 1280;
		internal static int s_Height = 720;
		internal static float s_Dpi = 96f;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return s_Dpi; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public sealed class Camera : Behaviour
	{
		internal static readonly List<Camera> s_All = new List<Camera>();

		[SerializeField] private bool m_Orthographic = true;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_Aspect = -1f;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] private float m_Depth;
		[SerializeField] private int m_CullingMask = -1;
		[SerializeField] private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] private RenderTexture m_TargetTexture;

		#region Properties

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { m_Aspect = value; }
		}

		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public static Camera main
		{
			get { return s_All.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
		}


		#endregion

		#region Orthographic maths

		private Vector3 HalfExtents { get { return new Vector3(m_OrthographicSize * aspect, m_OrthographicSize, 1f); } }

		/// <summary>
		/// The maths here is orthographic whether or not orthographic is set, unlike Unity, which
		/// projects in perspective when orthographic is false.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector3 half = HalfExtents;
			return new Vector3(local.x / (2f * half.x) + 0.5f, local.y / (2f * half.y) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 half = HalfExtents;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// The world-space box the camera sees.
		internal Bounds ViewBounds()
		{
			Bounds view = new Bounds(ViewportToWorldPoint(Vector3.zero), Vector3.zero);
			view.Encapsulate(ViewportToWorldPoint(new Vector3(1f, 1f, 0f)));
			view.Encapsulate(ViewportToWorldPoint(new Vector3(0f, 1f, 0f)));
			view.Encapsulate(ViewportToWorldPoint(new Vector3(1f, 0f, 0f)));
			return view;
		}

		#endregion

		#region Rendering

		internal void Clear(RenderTexture target)
		{
			// Skybox clears to the background colour here as no skybox is drawn, while Unity draws
			// the skybox material for it; Depth and Nothing leave the target untouched.
			if (m_ClearFlags == CameraClearFlags.Skybox || m_ClearFlags == CameraClearFlags.SolidColor)
			{
				Rect r = new Rect(m_Rect.x * target.width, m_Rect.y * target.height, m_Rect.width * target.width, m_Rect.height * target.height);
				target.Fill(m_BackgroundColor, r);
			}
		}

		private List<MonoBehaviour> ImageEffects()
		{
			List<MonoBehaviour> effects = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				if (mb.isActiveAndEnabled && MessageTable.Get(mb.GetType()).Find("OnRenderImage").Length > 0)
				{
					effects.Add(mb);
				}
			}
			return effects;
		}

		// Draws nothing: the target is cleared to the background colour, then the image effects run on it.
		public void Render()
		{
			List<MonoBehaviour> effects = ImageEffects();
			if (effects.Count == 0)
			{
				Clear(m_TargetTexture ?? RenderTexture.screen);
				return;
			}
			RenderTexture target = m_TargetTexture ?? RenderTexture.screen;
			RenderTexture source = RenderTexture.GetTemporary(target.width, target.height);
			Clear(source);
			for (int i = 0; i < effects.Count; i++)
			{
				RenderTexture dest = i == effects.Count - 1 ? m_TargetTexture : RenderTexture.GetTemporary(target.width, target.height);
				Engine.CallWith(effects[i], "OnRenderImage", source, dest);
				RenderTexture.ReleaseTemporary(source);
				source = dest;
			}
		}

		// Once a frame, by depth: cameras with a target texture or image effects, and screen cameras once the screen is read.
		internal static void RenderAll()
		{
			List<Camera> cameras = s_All.FindAll(c => c.isActiveAndEnabled);
			cameras.Sort((a, b) => a.m_Depth.CompareTo(b.m_Depth));
			foreach (Camera c in cameras)
			{
				if (c.m_TargetTexture != null || RenderTexture.s_Screen != null || c.ImageEffects().Count > 0)
				{
					c.Render();
				}
			}
		}

		#endregion
	}
}
