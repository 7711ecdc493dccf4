// Stand-in for Unity's coroutine machinery (engine not available here): YieldInstruction,
// WaitForSeconds, Coroutine, CustomYieldInstruction and AsyncOperation, stepped by Host each frame
// after Update, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() {}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_scene;
		internal int m_frames;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_methodName;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		object m_waitFor;
		float m_resumeAt;
		int m_stepFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			m_owner = owner;
			m_root = root;
			m_methodName = methodName;
			m_stack.Push(root);
		}

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		/// True while the current yield still holds the coroutine back.
		bool Waiting()
		{
			object w = m_waitFor;
			if (w == null) return false;
			if (w is WaitForSeconds) return Time.time < m_resumeAt;
			if (w is Coroutine) return !((Coroutine)w).m_done;
			if (w is AsyncOperation) return !((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction) return ((CustomYieldInstruction)w).keepWaiting;
			return false;
		}

		/// Called once a frame (and at start): resumes the routine if its wait is over.
		internal void Tick()
		{
			if (m_done || m_stepFrame == Time.frameCount) return;
			if (Waiting()) return;
			Step();
		}

		internal void Step()
		{
			m_waitFor = null;
			m_stepFrame = Time.frameCount;
			while (!m_done && m_stack.Count > 0) {
				IEnumerator top = m_stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Host.ReportException(e, m_owner);
					Stop();
					return;
				}
				if (!more) {
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) {
					m_stack.Push((IEnumerator)y);
					continue;
				}
				m_waitFor = y;
				if (y is WaitForSeconds) m_resumeAt = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			if (!m_done) Stop();
		}
	}
}
