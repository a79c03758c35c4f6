// Stand-in for the Unity engine: the event system (pointer handler interfaces, PointerEventData, and the press/release dispatch the host drives).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }

		/// <summary>
		/// This holds the EventSystem itself and is internal, unlike Unity, where
		/// currentInputModule is the public BaseInputModule that sent the event.
		/// </summary>
		internal EventSystem currentInputModule { get; private set; }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public bool eligibleForClick { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		internal static readonly Dictionary<GameObject, PointerEventData> s_Presses = new Dictionary<GameObject, PointerEventData>();

		public static EventSystem current { get; set; }

		protected virtual void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		// The nearest object from go upwards with an active, enabled handler of T.
		internal static GameObject GetEventHandler<T>(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> Handlers<T>(GameObject go)
		{
			List<T> handlers = new List<T>();
			if (go == null || !go.activeInHierarchy)
			{
				return handlers;
			}
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
				{
					handlers.Add((T)(object)c);
				}
			}
			return handlers;
		}

		private static void Execute<T>(GameObject go, System.Action<T> call)
		{
			foreach (T handler in Handlers<T>(go))
			{
				try
				{
					call(handler);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// A finger goes down on go: OnPointerDown on its nearest handler, which becomes the pressed object.
		internal static void PointerDown(GameObject go)
		{
			PointerEventData data = new PointerEventData(current);
			// Unity takes these positions from the pointer, but here they come from the object's
			// own position, through the canvas camera or, on an overlay canvas, its world position
			// read as pixels.
			data.position = data.pressPosition = ScreenPosition(go);
			data.eligibleForClick = true;
			GameObject target = GetEventHandler<IPointerDownHandler>(go);
			Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			data.pointerPress = target ?? GetEventHandler<IPointerClickHandler>(go);
			s_Presses[go] = data;
		}

		// The finger comes up on go: OnPointerUp on the pressed object, then a click when go's click handler is that object.
		internal static void PointerUp(GameObject go)
		{
			PointerEventData data;
			if (!s_Presses.TryGetValue(go, out data))
			{
				return;
			}
			s_Presses.Remove(go);
			Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			GameObject clickTarget = GetEventHandler<IPointerClickHandler>(go);
			if (clickTarget != null && clickTarget == data.pointerPress && data.eligibleForClick)
			{
				Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
			}
		}

		private static Vector2 ScreenPosition(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
		}
	}
}
