// Stand-in for the Unity engine: renderers (bounds and visibility messages; nothing is drawn), materials, Animator and ParticleSystem as data.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal static readonly List<Renderer> s_All = new List<Renderer>();

		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material m_SharedMaterial;
		[SerializeField] private string m_SortingLayerName = "Default";
		[SerializeField] private int m_SortingOrder;
		private bool m_OwnMaterial;
		internal bool m_IsVisible;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_IsVisible; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_OwnMaterial = false; }
		}

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_OwnMaterial)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
					m_OwnMaterial = true;
				}
				return m_SharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// A MeshRenderer or ParticleSystemRenderer in this stub has zero-size bounds at the
		/// transform's position, unlike Unity, which bounds the mesh or particles in world space.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool HasContent { get { return true; } }

		// Once a frame: OnBecameVisible / OnBecameInvisible when a renderer's bounds enter or leave every enabled camera's view.
		internal static void UpdateVisibility()
		{
			List<Camera> cameras = Camera.s_All.FindAll(c => c.isActiveAndEnabled);
			Bounds[] views = cameras.ConvertAll(c => c.ViewBounds()).ToArray();
			foreach (Renderer r in s_All.ToArray())
			{
				if (r.m_Destroyed)
				{
					continue;
				}
				bool active = r.gameObject.activeInHierarchy;
				bool visible = false;
				if (active && r.m_Enabled && r.HasContent)
				{
					Bounds b = r.bounds;
					int layerBit = 1 << r.gameObject.layer;
					for (int i = 0; i < views.Length && !visible; i++)
					{
						Vector3 min = views[i].min, max = views[i].max;
						// Only overlap in x and y against each camera's view box is tested, so
						// depth is ignored, unlike Unity's frustum test.
						visible = (cameras[i].cullingMask & layerBit) != 0 && b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y;
					}
				}
				if (visible != r.m_IsVisible)
				{
					r.m_IsVisible = visible;
					if (active)
					{
						Engine.SendEvent(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
					}
				}
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_FlipX;
		[SerializeField] private bool m_FlipY;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
		public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

		internal override bool HasContent { get { return m_Sprite != null; } }

		public override Bounds bounds
		{
			get
			{
				if (m_Sprite == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				Bounds local = m_Sprite.bounds;
				Vector3 min = local.min, max = local.max;
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
				b.Encapsulate(t.TransformPoint(max));
				b.Encapsulate(t.TransformPoint(new Vector3(min.x, max.y, 0f)));
				b.Encapsulate(t.TransformPoint(new Vector3(max.x, min.y, 0f)));
				return b;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_Positions = new Vector3[2];
		[SerializeField] private bool m_UseWorldSpace = true;

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }

		internal override bool HasContent { get { return m_Positions.Length > 0; } }

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(Point(0), Vector3.zero);
				for (int i = 1; i < m_Positions.Length; i++)
				{
					b.Encapsulate(Point(i));
				}
				return b;
			}
		}

		private Vector3 Point(int i) { return m_UseWorldSpace ? m_Positions[i] : transform.TransformPoint(m_Positions[i]); }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader in this stub, unlike Unity, which returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			if (source != null)
			{
				shader = source.shader;
				name = source.name;
				m_Properties = new Dictionary<string, object>(source.m_Properties);
			}
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		private T Get<T>(string property, T fallback) { object v; return m_Properties.TryGetValue(property, out v) ? (T)v : fallback; }

		public void SetFloat(string property, float value) { m_Properties[property] = value; }
		public float GetFloat(string property) { return Get(property, 0f); }
		public void SetColor(string property, Color value) { m_Properties[property] = value; }
		public Color GetColor(string property) { return Get(property, Color.white); }
		public void SetTexture(string property, Texture value) { m_Properties[property] = value; }
		public Texture GetTexture(string property) { return Get<Texture>(property, null); }

		internal override Object CloneAsset() { return new Material(this); }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	// Keeps the parameters the game sets, so tests can read the animation state the code asked for.
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

		public float speed { get; set; } = 1f;
		public int currentStateHash { get; private set; }

		public static int StringToHash(string name)
		{
			uint hash = 2166136261u;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619u;
			}
			return (int)hash;
		}

		private T Get<T>(int id) { object v; return m_Parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		/// <summary>
		/// A trigger is stored as a true bool and stays true until SetBool clears it, unlike Unity,
		/// where the transition that uses a trigger resets it.
		/// </summary>
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		/// <summary>
		/// Only the state hash is recorded; layer and normalizedTime are ignored and no state
		/// machine runs.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentStateHash = StringToHash(stateName); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentStateHash = stateNameHash; }
	}

	// isPlaying is true from Play until Stop, or until its duration passes when it does not loop.
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		[SerializeField] private float m_Duration = 5f;
		[SerializeField] private bool m_Loop = true;
		[SerializeField] private bool m_PlayOnAwake = true;
		[SerializeField] private float m_StartLifetime = 5f;
		private bool m_Playing;
		private bool m_Paused;
		private float m_PlayTime;
		private float m_StopTime = float.NegativeInfinity;

		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

		internal override void EngineAwake()
		{
			if (m_PlayOnAwake)
			{
				Play();
			}
		}

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !m_Paused && !m_Loop && Time.time - m_PlayTime >= m_Duration)
				{
					m_Playing = false;
					m_StopTime = m_PlayTime + m_Duration;
				}
				return m_Playing && !m_Paused;
			}
		}

		/// <summary>
		/// Resuming after Pause keeps the old start time, so the paused span counts toward the
		/// duration, unlike Unity, where a paused system's time does not advance.
		/// </summary>
		public void Play(bool withChildren = true)
		{
			if (!m_Paused)
			{
				m_PlayTime = Time.time;
			}
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop(bool withChildren = true)
		{
			if (isPlaying)
			{
				m_StopTime = Time.time;
			}
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause(bool withChildren = true)
		{
			if (isPlaying)
			{
				m_Paused = true;
			}
		}

		public void Clear(bool withChildren = true) { m_StopTime = float.NegativeInfinity; }
		/// <summary>
		/// No particles are made; Emit only keeps IsAlive true for startLifetime from now.
		/// </summary>
		public void Emit(int count) { m_StopTime = Mathf.Max(m_StopTime, Time.time); }
		public bool IsAlive(bool withChildren = true) { return isPlaying || m_Paused || Time.time - m_StopTime < m_StartLifetime; }
	}
}
