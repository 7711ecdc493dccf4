// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here):
// components on a GameObject, enabled state, coroutines and Invoke. The engine's messages (Awake,
// Start, Update, ...) are called by Host through reflection, as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.transform : null; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent) {
				// The options argument is ignored: each object up the parent chain gets
				// DontRequireReceiver, so a message nobody handles raises no error, whereas Unity
				// with the default RequireReceiver logs an error when no receiver is found.
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// Engine work each frame (after LateUpdate) for components on active GameObjects.
		internal virtual void EngineUpdate() {}
		/// Engine work each fixed step (after FixedUpdate).
		internal virtual void EngineFixedUpdate() {}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal bool m_awoken, m_enableCalled, m_started;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && m_awoken && m_gameObject.activeInHierarchy && !m_destroyed) {
					if (value) Host.CallEnable(this); else Host.CallDisable(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutineNamed(routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result = Host.CallMethod(this, methodName, value == null ? new object[0] : new object[] { value }, true);
			IEnumerator routine = result as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			return StartCoroutineNamed(routine, methodName);
		}

		Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
		{
			var co = new Coroutine(this, routine, methodName);
			if (!m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.m_done = true;
				return co;
			}
			m_coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_coroutines.ToArray()) if (co.m_methodName == methodName) co.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Host.ScheduleInvoke(this, methodName, time);
		}
	}
}
