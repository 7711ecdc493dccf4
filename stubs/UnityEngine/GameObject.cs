// Stand-in for UnityEngine.GameObject (engine not available here): components, active state in the
// hierarchy, tags and layers, and the lookups src uses.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		Transform m_transform;

		public int layer;
		/// <summary>
		/// Any string is accepted here, unlike Unity, where assigning a tag not defined in the Tag
		/// Manager throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Host.Register(this);
			if (components != null) {
				foreach (Type t in components) {
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
				}
			}
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_destroyed || !m_activeSelf) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Host.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (FieldInfo f in typeof(RequireComponent).GetFields()) {
					Type needed = f.GetValue(req) as Type;
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
				}
			}
			Component c = Host.CreateComponent(type);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy && !Host.s_cloning) Host.Activate(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (Alive(c) && c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_components) if (Alive(c) && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			// Walks up through inactive parents too, unlike Unity, whose GetComponentInParent
			// without includeInactive skips components on inactive GameObjects.
			for (Transform t = m_transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			bool received = false;
			foreach (Component c in m_components.ToArray()) {
				if (c is MonoBehaviour && Alive(c) && Host.HasMethod(c.GetType(), methodName)) {
					Host.CallMethod((MonoBehaviour)c, methodName, args, false);
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only; Unity's GameObject.Find also takes a path with '/'
			// separators and matches it through the hierarchy.
			foreach (GameObject go in Host.AllObjects()) if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here (and null from
			// FindGameObjectWithTag), unlike Unity, which throws a UnityException.
			var list = new List<GameObject>();
			foreach (GameObject go in Host.AllObjects()) if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
