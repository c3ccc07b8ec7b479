// Part of the Unity stand-in: before a game component's first Awake, fills its null serialized references as
// Unity's scene loader leaves them when a scene is not there to set them: a Component field gets a blank child
// object (named after the field) carrying a component of the field's type, a GameObject field a blank child, a
// Transform field that child's transform; arrays start empty, List<T> empty, strings "", [Serializable] classes
// new (their own fields filled the same way). Abstract and interface types stay null, as do assets (Material...).
// A null owner below means: make no objects, fill only strings, arrays, lists and [Serializable] classes.
// Only the game's own classes (outside the Stubs assembly) are filled; blank objects made here are filled in turn,
// down to MaxLevels (counted on the blank objects), so cycles end. EngineLoop.FillMissingReferences turns it off.
// A component that the game itself adds with AddComponent while EngineLoop.Step runs has no scene behind it: as in
// Unity, its strings, arrays, lists and [Serializable] classes are made but its object references stay null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class ReferenceFiller
	{
		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxLevels = 3;
		const int MaxClassDepth = 7;

		static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

		internal static void Fill(MonoBehaviour mb)
		{
			if (mb.GetType().Assembly == s_StubAssembly) return;
			GameObject owner = mb.m_AddedAtRuntime || mb.m_GameObject.m_FillLevel >= MaxLevels ? null : mb.m_GameObject;
			try
			{
				FillFields(mb, mb.GetType(), owner, 0);
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
			}
		}

		static void FillFields(object target, Type type, GameObject owner, int classDepth)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t.Assembly != s_StubAssembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					if (!ObjectCopier.IsSerialized(f)) continue;
					object value = f.GetValue(target);
					object filled = FillValue(value, f.FieldType, f.Name, owner, classDepth);
					if (!ReferenceEquals(filled, value) || (value != null && value.GetType().IsValueType)) f.SetValue(target, filled);
				}
			}
		}

		static object FillValue(object value, Type ft, string fieldName, GameObject owner, int classDepth)
		{
			if (ft == typeof(string)) return value ?? "";
			if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer) return value;
			if (ft.IsValueType)
			{
				if (ft.Assembly == s_StubAssembly || ft.Assembly == typeof(object).Assembly || Nullable.GetUnderlyingType(ft) != null) return value;
				if (!ft.IsDefined(typeof(SerializableAttribute), false) || classDepth >= MaxClassDepth) return value;
				FillFields(value, ft, owner, classDepth + 1);
				return value;
			}
			if (value != null)
			{
				if (!(value is Object) && IsPlainSerializable(value.GetType()) && classDepth < MaxClassDepth)
					FillFields(value, value.GetType(), owner, classDepth + 1);
				return value;
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if ((object)owner == null) return null;
				if (ft == typeof(GameObject)) return BlankChild(fieldName, owner);
				if (ft == typeof(Transform)) return BlankChild(fieldName, owner).transform;
				if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface) return null;
				if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(ft)) return null;
				GameObject go = BlankChild(fieldName, owner);
				return go.AddComponent(ft);
			}
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), new int[ft.GetArrayRank()]);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (IsPlainSerializable(ft) && classDepth < MaxClassDepth && ft.GetConstructor(DeclaredInstance & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
			{
				object instance = Activator.CreateInstance(ft, true);
				FillFields(instance, ft, owner, classDepth + 1);
				return instance;
			}
			return null;
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static GameObject BlankChild(string fieldName, GameObject owner)
		{
			GameObject go = new GameObject(fieldName);
			go.m_Layer = owner.m_Layer;
			go.m_FillLevel = owner.m_FillLevel + 1;
			go.m_Transform.SetParent(owner.m_Transform, false);
			return go;
		}
	}
}
