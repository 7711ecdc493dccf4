using System;

namespace com.bravavel.util
{
	public class Signal<T,U> : SignalBase
	{
		public Signal(Delegate listener = null) : base(listener) {}
		
		/// Registers a listener to be notified when this event is dispatched.
		/// returns a listener connection
		public SignalConnection connect(Action<T,U> listener, bool prioritize = false) {
			return connectImpl(listener, prioritize);
		}

		/// Dispatches this signal, or queues that dispatch up if this signal is already dispatching.
		public void emit(T arg1, U arg2) {
			if (dispatching()) {
				defer(() => {emitImpl(arg1, arg2);});
			} else {
				emitImpl(arg1, arg2);
			}
		}
		
		private void emitImpl(T arg1, U arg2) {
			var head = willEmit();
			for (SignalConnection conn = head; conn != null; conn = conn._next) {
				((Action<T,U>)(conn._listener))(arg1, arg2);
				if (!conn.stayInList) {
					conn.dispose();
				}
			}
			didEmit(head);
		}
	}
}
