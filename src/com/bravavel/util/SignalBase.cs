using System;
using System.Collections.Generic;

namespace com.bravavel.util
{
	/// <summary>
	/// The listener list shared by Signal, Signal&lt;T&gt; and Signal&lt;T,U&gt;: a singly linked list of
	/// SignalConnections through _next. While an emit walks the list, connects, disconnects and
	/// further emits are queued and run in order once that emit has ended, so the walk always sees
	/// the list as it was when the emit began.
	/// </summary>
	public class SignalBase
	{
		// Takes the place of the head while an emit runs; the real head is held by the emit.
		private static readonly SignalConnection DISPATCHING = new SignalConnection(null, null);

		private SignalConnection _head;
		private List<Action> _deferred;

		protected SignalBase(Delegate listener)
		{
			_head = (listener != null) ? new SignalConnection(this, listener) : null;
			_deferred = new List<Action>();
		}

		/// <summary>
		/// Adds the listener first when prioritize is set, else last.
		/// </summary>
		protected SignalConnection connectImpl(Delegate listener, bool prioritize)
		{
			var conn = new SignalConnection(this, listener);
			if (dispatching()) {
				defer(() => { listAdd(conn, prioritize); });
			} else {
				listAdd(conn, prioritize);
			}
			return conn;
		}

		/// <summary>
		/// A connection that is not in the list, or is already gone, is ignored.
		/// </summary>
		public void disconnect(SignalConnection conn)
		{
			if (dispatching()) {
				defer(() => { listRemove(conn); });
			} else {
				listRemove(conn);
			}
		}

		protected bool dispatching()
		{
			return _head == DISPATCHING;
		}

		protected void defer(Action fn)
		{
			_deferred.Add(fn);
		}

		/// <summary>
		/// Starts an emit and returns the list to walk.
		/// </summary>
		protected SignalConnection willEmit()
		{
			var head = _head;
			_head = DISPATCHING;
			return head;
		}

		/// <summary>
		/// Ends an emit and runs the work queued during it. Work queued by that work (an emit that
		/// connects, say) is run by the emit that queued it.
		/// </summary>
		protected void didEmit(SignalConnection head)
		{
			_head = head;
			var tasks = _deferred;
			_deferred = new List<Action>();
			foreach (var task in tasks) {
				task();
			}
		}

		private void listAdd(SignalConnection conn, bool prioritize)
		{
			if (prioritize || _head == null) {
				conn._next = _head;
				_head = conn;
				return;
			}
			var tail = _head;
			while (tail._next != null) {
				tail = tail._next;
			}
			tail._next = conn;
		}

		private void listRemove(SignalConnection conn)
		{
			SignalConnection prev = null;
			for (var p = _head; p != null; p = p._next) {
				if (p == conn) {
					if (prev == null) {
						_head = p._next;
					} else {
						prev._next = p._next;
					}
					return;
				}
				prev = p;
			}
		}
	}
}
