// Part of the Unity stand-in: the copying behind Object.Instantiate. A GameObject is copied with its children and
// components; fields are copied as Unity's serializer would (the game's classes: their serialized fields; the
// stand-ins' own classes: all fields), and references to objects inside the copied hierarchy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class ObjectCopier
	{
		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;

		static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

		/// <summary>A value that Unity's serializer would not copy: the copy keeps its own.</summary>
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null)
			{
				Component comp = original as Component;
				if ((object)comp != null) srcGo = comp.m_GameObject;
			}
			if ((object)srcGo == null) return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			Transform srcT = srcGo.m_Transform;
			Vector3 worldPos = srcT.position;
			Quaternion worldRot = srcT.rotation;
			Vector3 worldScale = srcT.lossyScale;

			// Build the copy detached and inactive, so no message is sent until it is complete.
			bool rootActive = srcGo.m_ActiveSelf;
			GameObject root = CopyTree(srcGo, null, map, pairs);
			root.m_ActiveSelf = false;
			root.m_Name = srcGo.m_Name + "(Clone)";

			foreach (KeyValuePair<Component, Component> p in pairs) CopyComponent(p.Key, p.Value, map);

			Transform rt = root.m_Transform;
			if (placed)
			{
				Attach(rt, parent);
				rt.rotation = rotation;
				rt.position = position;
			}
			else if ((object)parent != null)
			{
				Attach(rt, parent);
				if (worldSpace)
				{
					rt.rotation = worldRot;
					rt.position = worldPos;
					Vector3 ps = parent.lossyScale;
					rt.m_LocalScale = new Vector3(ps.x == 0f ? 0f : worldScale.x / ps.x, ps.y == 0f ? 0f : worldScale.y / ps.y, ps.z == 0f ? 0f : worldScale.z / ps.z);
				}
			}
			else
			{
				rt.m_LocalRotation = worldRot;
				rt.m_LocalPosition = worldPos;
			}

			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				MonoBehaviour mb = p.Value as MonoBehaviour;
				if ((object)mb != null) EngineLoop.RegisterBehaviour(mb);
				Animator animator = p.Value as Animator;
				if ((object)animator != null) EngineLoop.RegisterAnimator(animator);
			}
			if (rootActive) root.SetActive(true);

			Object result;
			return map.TryGetValue(original, out result) ? result : root;
		}

		static void Attach(Transform t, Transform parent)
		{
			if ((object)parent == null) return;
			t.m_Parent = parent;
			parent.m_Children.Add(t);
		}

		static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.m_Name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Tag = src.m_Tag;
			dst.m_Layer = src.m_Layer;
			dst.m_FillLevel = src.m_FillLevel;
			map[src] = dst;
			Transform st = src.m_Transform, dt = dst.m_Transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			Attach(dt, parentCopy);
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed || c is Transform) continue;
				Component cc = dst.CreateComponent(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.m_GameObject.m_Destroyed) CopyTree(child.m_GameObject, dt, map, pairs);
			}
			return dst;
		}

		static Object CloneAsset(Object original)
		{
			Type type = original.GetType();
			Object copy;
			try
			{
				copy = (Object)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
				typeof(Object).GetConstructor(Type.EmptyTypes).Invoke(copy, null);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			CopyFields(original, copy, type, typeof(Object), map);
			copy.m_Name = original.m_Name + "(Clone)";
			return copy;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			// A copy of a component already filled (or added by the game) keeps its nulls: only prefabs get filled.
			MonoBehaviour smb = src as MonoBehaviour;
			if ((object)smb != null) ((MonoBehaviour)dst).m_AddedAtRuntime = smb.m_AddedAtRuntime || smb.m_Awoken;
			CopyFields(src, dst, src.GetType(), typeof(Component), map);
		}

		static bool IsEngineCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object src, object dst, Type type, Type stopAt, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				if (IsEngineCore(t)) continue;
				bool stub = t.Assembly == s_StubAssembly;
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					if (!stub && !IsSerialized(f)) continue;
					object v = CopyValue(f.GetValue(src), f.FieldType, map, 0, stub);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
#pragma warning disable SYSLIB0050
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
#pragma warning restore SYSLIB0050
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsSerializableClass(Type t)
		{
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool stub)
		{
			if (v == null) return stub || CanHold(declared) ? null : Skip;
			Type t = v.GetType();
			Object o = v as Object;
			if ((object)o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (depth > MaxDepth) return stub ? v : Skip;
			// For the game's classes, a jagged array or a List of Lists or arrays is copied here
			// level by level. Unity's serializer does not support such nested containers and does
			// not carry them into the copy.
			if (t.IsArray)
			{
				Array arr = (Array)v;
				if (arr.Rank != 1) return stub ? arr.Clone() : Skip;
				Type elem = t.GetElementType();
				Array copy = Array.CreateInstance(elem, arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e = CopyValue(arr.GetValue(i), elem, map, depth + 1, stub);
					if (e == Skip) return Skip;
					copy.SetValue(e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elem = t.GetGenericArguments()[0];
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src)
				{
					object ce = CopyValue(e, elem, map, depth + 1, stub);
					if (ce == Skip) return Skip;
					copy.Add(ce);
				}
				return copy;
			}
			if (t.IsValueType)
			{
				if (t.Assembly == s_StubAssembly || t.Assembly == typeof(object).Assembly) return v;
				if (!stub && !t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
				object boxed = v;
				CopyPlainFields(v, boxed, t, map, depth, stub);
				return boxed;
			}
			if (IsSerializableClass(t) && t.Assembly != typeof(object).Assembly)
			{
				object copy;
				try
				{
					copy = Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
					copy = RuntimeHelpers.GetUninitializedObject(t);
				}
				CopyPlainFields(v, copy, t, map, depth, stub);
				return copy;
			}
			if (!stub) return Skip;
			if (t.IsGenericType)
			{
				Type def = t.GetGenericTypeDefinition();
				if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>) || def == typeof(Queue<>) || def == typeof(Stack<>))
					return Activator.CreateInstance(t, v);
			}
			return v;
		}

		static void CopyPlainFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth, bool stub)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool stubType = stub || t.Assembly == s_StubAssembly;
				foreach (FieldInfo f in t.GetFields(DeclaredInstance))
				{
					if (!stubType && !IsSerialized(f)) continue;
					object v = CopyValue(f.GetValue(src), f.FieldType, map, depth + 1, stubType);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		/// <summary>Whether Unity's serializer keeps a field of this type (so a null is copied as null).</summary>
		static bool CanHold(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && CanHold(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanHold(t.GetGenericArguments()[0]);
			return IsSerializableClass(t) || t.IsValueType;
		}
	}
}
