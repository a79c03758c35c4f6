// Stand-in for the Unity engine: the player loop (message dispatch, activation, destroy, coroutines, Invoke, scenes) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)(Engine.s_InFixedStep ? Engine.s_FixedTime : Engine.s_Time); } }
		public static float deltaTime { get { return Engine.s_InFixedStep ? fixedDeltaTime : Engine.s_DeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float unscaledDeltaTime { get { return Engine.s_UnscaledDeltaTime; } }
		/// <summary>
		/// This value grows only by the frame times passed to Engine.Step, so it is simulated time,
		/// unlike Unity, where it follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.s_UnscaledTime; } }
		public static int frameCount { get { return Engine.s_FrameCount; } }

		public static float timeScale
		{
			get { return Engine.s_TimeScale; }
			set { Engine.s_TimeScale = Mathf.Max(0f, value); }
		}
	}

	// Message methods of one script type, found by reflection on the type chain (the most-derived declaration wins).
	internal sealed class MessageTable
	{
		private static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
		private static readonly MethodInfo[] s_None = new MethodInfo[0];

		private readonly Type m_Type;
		private readonly Dictionary<string, MethodInfo[]> m_ByName = new Dictionary<string, MethodInfo[]>();
		internal readonly MethodInfo m_Update;
		internal readonly MethodInfo m_FixedUpdate;
		internal readonly MethodInfo m_LateUpdate;

		private MessageTable(Type type)
		{
			m_Type = type;
			m_Update = Choose(Find("Update"), null, false);
			m_FixedUpdate = Choose(Find("FixedUpdate"), null, false);
			m_LateUpdate = Choose(Find("LateUpdate"), null, false);
		}

		internal static MessageTable Get(Type type)
		{
			MessageTable table;
			if (!s_Tables.TryGetValue(type, out table))
			{
				table = new MessageTable(type);
				s_Tables[type] = table;
			}
			return table;
		}

		internal MethodInfo[] Find(string name)
		{
			MethodInfo[] found;
			if (m_ByName.TryGetValue(name, out found))
			{
				return found;
			}
			found = s_None;
			for (Type t = m_Type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo[] declared = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name && !m.IsGenericMethodDefinition);
				if (declared.Length > 0)
				{
					found = declared;
					break;
				}
			}
			m_ByName[name] = found;
			return found;
		}

		// A one-parameter overload taking the argument when one is given, else the parameterless one, else one taking null.
		internal static MethodInfo Choose(MethodInfo[] methods, object arg, bool argGiven)
		{
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] p = m.GetParameters();
				if (argGiven && p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
				{
					return m;
				}
			}
			foreach (MethodInfo m in methods)
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] p = m.GetParameters();
				if (!argGiven && p.Length == 1 && !p[0].ParameterType.IsValueType)
				{
					return m;
				}
			}
			return null;
		}
	}

	internal sealed class Invoker
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal double m_Due;
		internal float m_Repeat;
	}

	internal static class Engine
	{
		private enum Phase
		{
			Fixed,
			Update,
			EndOfFrame
		}

		#region State

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invoker> s_Invokes = new List<Invoker>();
		private static readonly List<Object> s_PendingDestroys = new List<Object>();
		private static readonly List<KeyValuePair<Object, double>> s_TimedDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static string s_PendingLevel;
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";
		internal static int s_BuildingPrefab;

		internal static int s_FrameCount;
		internal static double s_Time;
		internal static double s_FixedTime;
		internal static double s_UnscaledTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_TimeScale = 1f;
		internal static bool s_InFixedStep;

		#endregion

		#region Registration

		internal static void RegisterObject(GameObject go)
		{
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
			{
				RegisterComponent(c);
			}
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is MonoBehaviour)
			{
				s_Behaviours.Add((MonoBehaviour)c);
			}
			else if (c is Collider2D)
			{
				Physics2D.s_Colliders.Add((Collider2D)c);
			}
			else if (c is Rigidbody2D)
			{
				Physics2D.s_Bodies.Add((Rigidbody2D)c);
			}
			else if (c is Renderer)
			{
				Renderer.s_All.Add((Renderer)c);
			}
			else if (c is Camera)
			{
				Camera.s_All.Add((Camera)c);
			}
		}

		#endregion

		#region Messages

		// Calls a message method by name on one script or ScriptableObject; returns what it returned.
		internal static object Call(Object target, string name, object arg, bool argGiven)
		{
			MethodInfo m = MessageTable.Choose(MessageTable.Get(target.GetType()).Find(name), arg, argGiven);
			return m == null ? null : Invoke(target, m, arg, false);
		}

		// Calls a message method that takes several arguments (OnRenderImage).
		internal static void CallWith(Object target, string name, params object[] args)
		{
			MethodInfo m = Array.Find(MessageTable.Get(target.GetType()).Find(name), x => x.GetParameters().Length == args.Length);
			if (m != null)
			{
				Invoke(target, m, args, false);
			}
		}

		private static object Invoke(Object target, MethodInfo m, object arg, bool startRoutine)
		{
			object[] args = arg as object[];
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0)
			{
				args = null;
			}
			else if (p.Length == 1)
			{
				args = new[] { arg ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) };
			}
			try
			{
				object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				MonoBehaviour mb = target as MonoBehaviour;
				if (startRoutine && result is IEnumerator && mb != null && mb.gameObject.activeInHierarchy)
				{
					StartCoroutine(mb, (IEnumerator)result, m.Name);
				}
				return result;
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
		}

		// Sends a message to every script on an active object; true when one of them has the method.
		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			return SendMessage(go, name, arg, true);
		}

		private static bool SendMessage(GameObject go, string name, object arg, bool argGiven)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
				{
					continue;
				}
				MethodInfo m = MessageTable.Choose(MessageTable.Get(mb.GetType()).Find(name), arg, argGiven && arg != null);
				if (m != null)
				{
					received = true;
					Invoke(mb, m, arg, true);
				}
			}
			return received;
		}

		// Physics and visibility messages: sent to the scripts of an active object, enabled or not.
		internal static void SendEvent(GameObject go, string name, object arg)
		{
			SendMessage(go, name, arg, arg != null);
		}

		private static void CallSlot(MonoBehaviour mb, MethodInfo m)
		{
			if (m != null)
			{
				Invoke(mb, m, null, false);
			}
		}

		#endregion

		#region Activation

		private static void CollectActive(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
			{
				if (child.gameObject.m_ActiveSelf)
				{
					CollectActive(child.gameObject, list);
				}
			}
		}

		private static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
			{
				CollectAll(child.gameObject, list);
			}
		}

		// The object (already active in the hierarchy) and its active children wake and enable.
		internal static void Activate(GameObject root)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectActive(root, objects);
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed && c.m_GameObject == go && go.activeInHierarchy)
					{
						AwakeAndEnable(c);
					}
				}
			}
		}

		internal static void AwakeAndEnable(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				c.EngineAwake();
				if (c is MonoBehaviour)
				{
					Call(c, "Awake", null, false);
				}
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				Call(mb, "OnEnable", null, false);
			}
		}

		// The object (no longer active in the hierarchy) and its children that were active disable; their coroutines stop.
		internal static void Deactivate(GameObject root)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectActive(root, objects);
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed)
					{
						StopCoroutines(mb, co => true);
						if (mb.m_Awoken && mb.m_Enabled)
						{
							Call(mb, "OnDisable", null, false);
						}
					}
				}
			}
		}

		internal static void SendEnabled(Behaviour b, bool enabled)
		{
			if (b is MonoBehaviour)
			{
				Call(b, enabled ? "OnEnable" : "OnDisable", null, false);
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			if (delay > 0f)
			{
				s_TimedDestroys.Add(new KeyValuePair<Object, double>(obj, s_Time + delay));
			}
			else if (!s_PendingDestroys.Contains(obj))
			{
				s_PendingDestroys.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			if (obj is GameObject)
			{
				DestroyGameObject((GameObject)obj);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component)
			{
				DestroyComponent((Component)obj);
			}
			else
			{
				if (obj is ScriptableObject)
				{
					Call(obj, "OnDisable", null, false);
					Call(obj, "OnDestroy", null, false);
				}
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				Deactivate(go);
			}
			List<GameObject> objects = new List<GameObject>();
			CollectAll(go, objects);
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed)
					{
						StopCoroutines((MonoBehaviour)c, co => true);
						Call(c, "OnDestroy", null, false);
					}
				}
			}
			Transform parent = go.transform.m_Parent;
			if (parent != null)
			{
				parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			foreach (GameObject g in objects)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, co => true);
				if (mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy)
				{
					Call(mb, "OnDisable", null, false);
				}
				if (mb.m_Awoken)
				{
					Call(mb, "OnDestroy", null, false);
				}
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		private static void RunDestroys()
		{
			for (int i = 0; i < s_TimedDestroys.Count; i++)
			{
				if (s_TimedDestroys[i].Value <= s_Time)
				{
					ScheduleDestroy(s_TimedDestroys[i].Key, 0f);
					s_TimedDestroys.RemoveAt(i--);
				}
			}
			while (s_PendingDestroys.Count > 0)
			{
				Object[] batch = s_PendingDestroys.ToArray();
				s_PendingDestroys.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
		}

		#endregion

		#region Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner == owner && !co.m_Done && match(co))
				{
					co.m_Done = true;
				}
			}
		}

		// Runs the routine up to its next yield and records what it waits for.
		private static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				bool more;
				try
				{
					more = co.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					more = false;
				}
				if (co.m_Done)
				{
					return;
				}
				if (!more)
				{
					co.m_Done = true;
					Coroutine parent = co.m_Parent;
					if (parent != null && !parent.m_Done && parent.m_WaitOn == co)
					{
						parent.m_WaitOn = null;
						Advance(parent);
					}
					return;
				}
				object y = co.m_Routine.Current;
				co.m_Wait = y;
				co.m_WaitFrame = s_FrameCount;
				co.m_WaitOn = null;
				if (y is WaitForSeconds)
				{
					co.m_WaitUntil = (float)(s_Time + ((WaitForSeconds)y).m_Seconds);
				}
				Coroutine child = y as Coroutine;
				if (y is IEnumerator)
				{
					child = StartCoroutine(co.m_Owner, (IEnumerator)y, null);
				}
				if (child != null)
				{
					if (child.m_Done)
					{
						continue;
					}
					child.m_Parent = co;
					co.m_WaitOn = child;
				}
				return;
			}
		}

		private static bool Ready(Coroutine co, Phase phase)
		{
			object y = co.m_Wait;
			if (co.m_WaitOn != null)
			{
				return phase == Phase.Update && co.m_WaitOn.m_Done;
			}
			if (y is WaitForEndOfFrame)
			{
				return phase == Phase.EndOfFrame;
			}
			if (y is WaitForFixedUpdate)
			{
				return phase == Phase.Fixed;
			}
			if (phase != Phase.Update || s_FrameCount <= co.m_WaitFrame)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return s_Time >= co.m_WaitUntil;
			}
			if (y is WWW)
			{
				return ((WWW)y).isDone;
			}
			if (y is AsyncOperation)
			{
				return ((AsyncOperation)y).isDone;
			}
			return true;
		}

		private static void RunCoroutines(Phase phase)
		{
			int count = s_Coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = s_Coroutines[i];
				if (co.m_Done)
				{
					continue;
				}
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
				}
				else if (Ready(co, phase))
				{
					co.m_WaitOn = null;
					Advance(co);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			Invoker invoker = new Invoker();
			invoker.m_Owner = owner;
			invoker.m_Method = method;
			invoker.m_Due = s_Time + time;
			invoker.m_Repeat = repeat;
			s_Invokes.Add(invoker);
		}

		private static void RunInvokes()
		{
			foreach (Invoker invoker in s_Invokes.ToArray())
			{
				if (invoker.m_Owner.m_Destroyed)
				{
					s_Invokes.Remove(invoker);
					continue;
				}
				if (invoker.m_Due > s_Time || !s_Invokes.Contains(invoker))
				{
					continue;
				}
				if (invoker.m_Repeat >= 0f)
				{
					invoker.m_Due += invoker.m_Repeat;
				}
				else
				{
					s_Invokes.Remove(invoker);
				}
				MethodInfo m = MessageTable.Choose(MessageTable.Get(invoker.m_Owner.GetType()).Find(invoker.m_Method), null, false);
				if (m == null || m.GetParameters().Length > 0)
				{
					Debug.LogError("Trying to Invoke method: " + invoker.m_Owner.GetType().Name + "." + invoker.m_Method + " couldn't be called.");
				}
				else
				{
					Invoke(invoker.m_Owner, m, null, true);
				}
			}
		}

		#endregion

		#region Scenes

		internal static void RequestLoad(string name, AsyncOperation additive)
		{
			if (additive == null)
			{
				s_PendingLevel = name;
			}
			else
			{
				s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, additive));
			}
		}

		internal static int SceneIndex(string name)
		{
			return s_Scenes.FindIndex(s => s.Key == name);
		}

		// Loads a registered scene now: without additive, every object not kept by DontDestroyOnLoad is destroyed first.
		internal static void LoadSceneNow(string name, bool additive)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					{
						DestroyNow(go);
					}
				}
				s_LoadedLevel = index;
				s_LoadedLevelName = name;
			}
			s_Scenes[index].Value();
		}

		private static void RunSceneLoads()
		{
			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadSceneNow(level, false);
			}
			while (s_PendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				LoadSceneNow(load.Key, true);
				load.Value.m_Done = true;
			}
		}

		#endregion

		#region Frame

		private static void RunStarts()
		{
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					mb.m_Started = true;
					MethodInfo m = MessageTable.Choose(MessageTable.Get(mb.GetType()).Find("Start"), null, false);
					if (m != null)
					{
						Invoke(mb, m, null, true);
					}
				}
			}
		}

		private static void CallAll(Func<MessageTable, MethodInfo> slot)
		{
			int count = s_Behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					CallSlot(mb, slot(MessageTable.Get(mb.GetType())));
				}
			}
		}

		// One frame of the player loop.
		internal static void Step(float frameTime)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = frameTime;
			// Frame time is not capped here, unlike Unity, where Time.maximumDeltaTime bounds
			// deltaTime. So one long frame here runs as many fixed steps as its whole time needs:
			// a 1 s frame with fixedDeltaTime 0.02 gives 50 FixedUpdate and physics steps.
			s_DeltaTime = frameTime * s_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += frameTime;
			Input.BeginFrame();

			RunStarts();
			while (s_FixedTime + Time.fixedDeltaTime <= s_Time + 1e-6)
			{
				s_FixedTime += Time.fixedDeltaTime;
				s_InFixedStep = true;
				try
				{
					CallAll(t => t.m_FixedUpdate);
					Physics2D.Simulate(Time.fixedDeltaTime);
					RunCoroutines(Phase.Fixed);
				}
				finally
				{
					s_InFixedStep = false;
				}
			}
			RunStarts();
			CallAll(t => t.m_Update);
			RunInvokes();
			RunCoroutines(Phase.Update);
			CallAll(t => t.m_LateUpdate);
			Renderer.UpdateVisibility();
			Camera.RenderAll();
			RunCoroutines(Phase.EndOfFrame);
			RunDestroys();
			RunSceneLoads();
			Compact();
		}

		private static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			s_Coroutines.RemoveAll(co => co.m_Done);
			Physics2D.s_Colliders.RemoveAll(o => o.m_Destroyed);
			Physics2D.s_Bodies.RemoveAll(o => o.m_Destroyed);
			Renderer.s_All.RemoveAll(o => o.m_Destroyed);
			Camera.s_All.RemoveAll(o => o.m_Destroyed);
		}

		// Destroys every object and clears the engine's static state.
		internal static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			Compact();
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_TimedDestroys.Clear();
			s_Scenes.Clear();
			s_PendingLoads.Clear();
			s_PendingLevel = null;
			s_LoadedLevel = -1;
			s_LoadedLevelName = "";
			s_BuildingPrefab = 0;
			s_FrameCount = 0;
			s_Time = s_FixedTime = s_UnscaledTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			Physics2D.Reset();
			LayerMask.ResetNames();
			Resources.s_Registered.Clear();
			PlayerPrefs.s_Data = null;
			RenderTexture.active = null;
			RenderTexture.s_Screen = null;
		}

		#endregion
	}
}
