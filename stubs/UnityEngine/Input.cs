// Stand-in for the Unity engine: Input (touches, keys and buttons), fed by EngineHost as a device would and seen from the next frame on.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private sealed class Finger
		{
			internal int m_Id;
			internal Vector2 m_Position;
			internal Vector2 m_Reported;
			internal bool m_New = true;
			internal bool m_Up;
		}

		private static readonly List<Finger> s_Fingers = new List<Finger>();
		private static Touch[] s_Touches = new Touch[0];
		private static readonly HashSet<object> s_Held = new HashSet<object>();
		private static readonly HashSet<object> s_PressedEvents = new HashSet<object>();
		private static readonly HashSet<object> s_ReleasedEvents = new HashSet<object>();
		private static HashSet<object> s_HeldNow = new HashSet<object>();
		private static HashSet<object> s_DownNow = new HashSet<object>();
		private static HashSet<object> s_UpNow = new HashSet<object>();


		#region Host side

		internal static void TouchDown(int fingerId, Vector2 position)
		{
			Finger finger = s_Fingers.Find(f => f.m_Id == fingerId && !f.m_Up);
			if (finger == null)
			{
				finger = new Finger();
				finger.m_Id = fingerId;
				finger.m_Reported = position;
				s_Fingers.Add(finger);
			}
			finger.m_Position = position;
		}

		internal static void TouchMove(int fingerId, Vector2 position)
		{
			Finger finger = s_Fingers.Find(f => f.m_Id == fingerId && !f.m_Up);
			if (finger != null)
			{
				finger.m_Position = position;
			}
		}

		internal static void TouchUp(int fingerId)
		{
			Finger finger = s_Fingers.Find(f => f.m_Id == fingerId && !f.m_Up);
			if (finger != null)
			{
				finger.m_Up = true;
			}
		}

		internal static void SetHeld(object key, bool down)
		{
			if (down && s_Held.Add(key))
			{
				s_PressedEvents.Add(key);
			}
			else if (!down && s_Held.Remove(key))
			{
				s_ReleasedEvents.Add(key);
			}
		}

		internal static void Reset()
		{
			s_Fingers.Clear();
			s_Touches = new Touch[0];
			s_Held.Clear();
			s_PressedEvents.Clear();
			s_ReleasedEvents.Clear();
			s_HeldNow.Clear();
			s_DownNow.Clear();
			s_UpNow.Clear();
		}

		// Turns what the host fed since the last frame into this frame's touches and key states.
		internal static void BeginFrame()
		{
			List<Touch> touches = new List<Touch>();
			List<int> seen = new List<int>();
			foreach (Finger f in s_Fingers.ToArray())
			{
				if (seen.Contains(f.m_Id))
				{
					continue;
				}
				seen.Add(f.m_Id);
				Touch t = new Touch();
				t.fingerId = f.m_Id;
				t.position = f.m_Position;
				t.deltaPosition = f.m_New ? Vector2.zero : f.m_Position - f.m_Reported;
				t.deltaTime = Time.unscaledDeltaTime;
				if (f.m_New)
				{
					t.phase = TouchPhase.Began;
					f.m_New = false;
				}
				else if (f.m_Up)
				{
					t.phase = TouchPhase.Ended;
					s_Fingers.Remove(f);
				}
				else
				{
					t.phase = f.m_Position != f.m_Reported ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				f.m_Reported = f.m_Position;
				touches.Add(t);
			}
			s_Touches = touches.ToArray();

			s_DownNow = new HashSet<object>(s_PressedEvents);
			s_UpNow = new HashSet<object>(s_ReleasedEvents);
			s_HeldNow = new HashSet<object>(s_Held);
			s_HeldNow.UnionWith(s_DownNow);
			s_PressedEvents.Clear();
			s_ReleasedEvents.Clear();
		}

		#endregion

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static bool GetKey(KeyCode key) { return s_HeldNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_DownNow.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_UpNow.Contains(key); }
		/// <summary>
		/// An unknown button name gives false in this stub, unlike Unity, which throws an
		/// ArgumentException for a button that is not set up in the input manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_HeldNow.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_DownNow.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_UpNow.Contains(buttonName); }
	}
}
