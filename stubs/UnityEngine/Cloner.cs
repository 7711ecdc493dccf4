// Part of the engine stand-in (engine not available here): Object.Instantiate. A GameObject is
// cloned with its children and components; serialized field values (public or [SerializeField]
// on the game's scripts, every field on engine components) are copied, and references to objects
// inside the cloned hierarchy point at their clones, as Unity's Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (comp != null) go = comp.gameObject;
			if (go == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(), true);
				// The name is copied unchanged here for objects that are neither GameObjects nor
				// components, whereas Unity's Instantiate adds "(Clone)" to every clone's name.
				copy.name = original.name;
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool was = Host.s_cloning;
			Host.s_cloning = true;
			GameObject clone;
			try {
				clone = CreateTree(go, null, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map)) {
					if (pair.Key is Component && !(pair.Key is Transform)) {
						CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
					}
				}
			} finally {
				Host.s_cloning = was;
			}
			clone.name = go.name + "(Clone)";
			if (place) {
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			if (clone.activeInHierarchy) Host.ActivationChanged(clone, true);
			return comp != null ? (Object)map[comp] : clone;
		}

		static GameObject CreateTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			bool rect = src.transform is RectTransform;
			var go = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) {
				go.transform.m_parent = parent;
				parent.m_children.Add(go.transform);
			}
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (rect) {
				var s = (RectTransform)src.transform;
				var d = (RectTransform)go.transform;
				d.anchorMin = s.anchorMin; d.anchorMax = s.anchorMax; d.pivot = s.pivot; d.sizeDelta = s.sizeDelta;
			}
			foreach (Component c in src.m_components) {
				if (c is Transform || !Object.Alive(c)) continue;
				Component copy = Host.CreateComponent(c.GetType());
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_children) CreateTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool allFields)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (!Serialized(f, allFields)) continue;
					object value = f.GetValue(from);
					if (!CanCopy(f.FieldType, value)) continue;
					f.SetValue(to, Map(value, map));
				}
			}
		}

		static bool Serialized(FieldInfo f, bool allFields)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			// Auto-property backing fields marked [field: SerializeField] on the game's scripts
			// are skipped here, because this returns allFields (false for those scripts) before
			// SerializeField is checked, while Unity serializes such fields and Instantiate copies
			// them.
			if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) return allFields;
			return allFields || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool CanCopy(Type type, object value)
		{
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return CanCopy(type.GetElementType(), null);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return CanCopy(type.GetGenericArguments()[0], null);
			return type.IsClass && type.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(type);
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			Type type = value.GetType();
			if (value is Object) {
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (type.IsValueType || value is string) return value;
			if (value is Array) {
				var src = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) copy.SetValue(Map(src.GetValue(i), map), i);
				return copy;
			}
			if (value is IList) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Map(item, map));
				return copy;
			}
			object obj = RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, obj, map, false);
			return obj;
		}
	}
}
