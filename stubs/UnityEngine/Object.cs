// Stand-in for the Unity engine: Object (identity, destroyed-is-null, Instantiate, Destroy, Find), the attributes and the serializer rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	#region Attributes

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class PropertyAttribute : Attribute { }

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	#endregion

	public class Object
	{
		private static int s_NextInstanceID;

		internal bool m_Destroyed;
		private int m_InstanceID;
		private string m_Name = "";

		public Object()
		{
			m_InstanceID = ++s_NextInstanceID;
		}

		public HideFlags hideFlags { get; set; }

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return o == this;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		#region Null semantics

		private static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		#endregion

		#region Instantiate

		// Copy used by Instantiate for objects that are neither GameObjects, Components nor ScriptableObjects.
		internal virtual Object CloneAsset()
		{
			Object clone = (Object)MemberwiseClone();
			clone.m_InstanceID = ++s_NextInstanceID;
			return clone;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}

		#endregion

		#region Destroy and find

		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// The stub ignores allowDestroyingAssets and destroys any object the same way, whereas
			// Unity refuses to destroy an asset with an error unless that argument is true.
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type, true);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return FindObjectsOfType(type, false);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T), false);
			T[] result = new T[all.Length];
			Array.Copy(all, result, all.Length);
			return result;
		}

		private static Object[] FindObjectsOfType(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					{
						found.Add(c);
						if (firstOnly)
						{
							return found.ToArray();
						}
					}
				}
			}
			return found.ToArray();
		}

		#endregion
	}

	// Unity's serializer rules: which fields are serialized, their empty defaults, and deep copies for Instantiate.
	internal static class Serializer
	{
		private const int k_MaxDepth = 7;
		private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] GetFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, true))
					{
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		private static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
			{
				return IsSerializableType(t.GetElementType(), false);
			}
			if (allowCollection && IsList(t))
			{
				return IsSerializableType(t.GetGenericArguments()[0], false);
			}
			return IsSerializableClass(t);
		}

		private static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static bool IsSerializableClass(Type t)
		{
			return !t.IsGenericType && !t.IsAbstract && !t.IsInterface && !t.IsPointer && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static object NewInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(t, true);
			}
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// The empty value the serializer leaves in a null field of this type, or null for references to objects.
		private static object EmptyValue(Type t, int depth)
		{
			if (t == typeof(string))
			{
				return "";
			}
			if (t.IsArray)
			{
				return Array.CreateInstance(t.GetElementType(), 0);
			}
			if (IsList(t))
			{
				return Activator.CreateInstance(t);
			}
			if (!t.IsValueType && IsSerializableClass(t) && depth < k_MaxDepth)
			{
				object value = NewInstance(t);
				ApplyDefaults(value, depth + 1);
				return value;
			}
			return null;
		}

		internal static void ApplyDefaults(object obj)
		{
			ApplyDefaults(obj, 0);
		}

		private static void ApplyDefaults(object obj, int depth)
		{
			foreach (FieldInfo f in GetFields(obj.GetType()))
			{
				Type t = f.FieldType;
				if (t.IsValueType && !IsSerializableClass(t))
				{
					continue;
				}
				object value = f.GetValue(obj);
				if (value == null)
				{
					value = EmptyValue(t, depth);
					if (value != null)
					{
						f.SetValue(obj, value);
					}
				}
				else if (!(value is Object) && depth < k_MaxDepth)
				{
					FillElements(value, t, depth);
					if (IsSerializableClass(t))
					{
						ApplyDefaults(value, depth + 1);
						if (t.IsValueType)
						{
							f.SetValue(obj, value);
						}
					}
				}
			}
		}

		private static void FillElements(object value, Type t, int depth)
		{
			IList list = value as IList;
			if (list == null || !(t.IsArray || IsList(t)))
			{
				return;
			}
			Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			if (element != typeof(string) && !IsSerializableClass(element))
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == null)
				{
					list[i] = EmptyValue(element, depth + 1);
				}
				else if (IsSerializableClass(element))
				{
					ApplyDefaults(list[i], depth + 1);
				}
			}
		}

		// Copies the serialized fields of src into dst; references found in remap point at their copies.
		internal static void Copy(object src, object dst, Dictionary<Object, Object> remap)
		{
			foreach (FieldInfo f in GetFields(src.GetType()))
			{
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, remap, 0));
			}
		}

		private static object CopyValue(object value, Type t, Dictionary<Object, Object> remap, int depth)
		{
			if (value == null || t.IsPrimitive || t.IsEnum || value is string)
			{
				return value;
			}
			if (value is Object)
			{
				Object mapped;
				return remap.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (depth >= k_MaxDepth)
			{
				return null;
			}
			if (t.IsArray)
			{
				Array src = (Array)value;
				Type element = t.GetElementType();
				Array copy = Array.CreateInstance(element, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					copy.SetValue(CopyValue(src.GetValue(i), element, remap, depth + 1), i);
				}
				return copy;
			}
			if (IsList(t))
			{
				IList src = (IList)value;
				Type element = t.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in src)
				{
					copy.Add(CopyValue(item, element, remap, depth + 1));
				}
				return copy;
			}
			if (IsSerializableClass(t) && (!t.IsValueType || t.Namespace != "UnityEngine"))
			{
				object copy = NewInstance(value.GetType());
				foreach (FieldInfo f in GetFields(value.GetType()))
				{
					f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, remap, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}

	// Instantiate: copies a GameObject hierarchy, a ScriptableObject or an asset.
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component)
			{
				srcRoot = ((Component)original).gameObject;
			}
			if (srcRoot == null)
			{
				return CloneStandalone(original);
			}

			Dictionary<Object, Object> remap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneStructure(srcRoot, remap, sources);
			root.name = srcRoot.name + "(Clone)";
			foreach (Component src in sources)
			{
				Component dst = (Component)remap[src];
				Serializer.Copy(src, dst, remap);
				Serializer.ApplyDefaults(dst);
			}

			Transform t = root.transform;
			if (srcRoot.transform.parent != null)
			{
				t.localPosition = srcRoot.transform.position;
				t.localRotation = srcRoot.transform.rotation;
				t.localScale = srcRoot.transform.lossyScale;
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}

			foreach (Object o in remap.Values)
			{
				if (o is GameObject && !root.m_IsAsset)
				{
					Engine.RegisterObject((GameObject)o);
				}
			}
			if (root.activeInHierarchy)
			{
				Engine.Activate(root);
			}
			return remap[original];
		}

		private static GameObject CloneStructure(GameObject src, Dictionary<Object, Object> remap, List<Component> sources)
		{
			GameObject dst = GameObject.CreateBare(src.name, src.transform.GetType(), Engine.s_BuildingPrefab > 0);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			remap[src] = dst;
			remap[src.transform] = dst.transform;
			sources.Add(src.transform);
			GameObject.s_Constructing = dst;
			try
			{
				foreach (Component c in src.m_Components)
				{
					if (c is Transform || c.m_Destroyed)
					{
						continue;
					}
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.m_GameObject = dst;
					dst.m_Components.Add(copy);
					remap[c] = copy;
					sources.Add(c);
				}
			}
			finally
			{
				GameObject.s_Constructing = null;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject childCopy = CloneStructure(child.gameObject, remap, sources);
				childCopy.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(childCopy.transform);
			}
			return dst;
		}

		private static Object CloneStandalone(Object original)
		{
			ScriptableObject so = original as ScriptableObject;
			if (so == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			ScriptableObject clone = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
			Serializer.Copy(so, clone, new Dictionary<Object, Object>());
			Serializer.ApplyDefaults(clone);
			clone.name = so.name + "(Clone)";
			clone.SendCreated();
			return clone;
		}
	}
}
