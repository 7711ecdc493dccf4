// Stand-in for StrangeIoC's signals (strange.extensions.signal.impl; library not available here):
// listeners called synchronously by Dispatch, in the order added; AddOnce listeners are removed
// after their first call.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	public class Signal
	{
		readonly List<Action> _listeners = new List<Action>();
		readonly List<Action> _once = new List<Action>();

		public void AddListener(Action callback) { if (!_listeners.Contains(callback)) _listeners.Add(callback); }
		public void AddOnce(Action callback) { if (!_once.Contains(callback)) _once.Add(callback); }

		public void RemoveListener(Action callback)
		{
			_listeners.Remove(callback);
			_once.Remove(callback);
		}

		public void Dispatch()
		{
			Action[] once = _once.ToArray();
			_once.Clear();
			foreach (Action a in _listeners.ToArray()) a();
			foreach (Action a in once) a();
		}
	}

	public class Signal<T>
	{
		readonly List<Action<T>> _listeners = new List<Action<T>>();
		readonly List<Action<T>> _once = new List<Action<T>>();

		public void AddListener(Action<T> callback) { if (!_listeners.Contains(callback)) _listeners.Add(callback); }
		public void AddOnce(Action<T> callback) { if (!_once.Contains(callback)) _once.Add(callback); }

		public void RemoveListener(Action<T> callback)
		{
			_listeners.Remove(callback);
			_once.Remove(callback);
		}

		public void Dispatch(T arg)
		{
			Action<T>[] once = _once.ToArray();
			_once.Clear();
			foreach (Action<T> a in _listeners.ToArray()) a(arg);
			foreach (Action<T> a in once) a(arg);
		}
	}
}
