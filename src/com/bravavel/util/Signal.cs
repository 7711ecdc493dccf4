using System;

namespace com.bravavel.util
{
	public class Signal : SignalBase
	{
		public Signal(Delegate listener = null) : base(listener) {}
		
		/// Registers a listener to be notified when this event is dispatched.
		/// returns a listener connection
		public SignalConnection connect(Action listener, bool prioritize = false) {
			return connectImpl(listener, prioritize);
		}

		/// Dispatches this signal, or queues that dispatch up if this signal is already dispatching.
		public void emit() {
			if (dispatching()) {
				defer(() => {emitImpl();});
			} else {
				emitImpl();
			}
		}
		
		private void emitImpl() {
			var head = willEmit();
			for (SignalConnection conn = head; conn != null; conn = conn._next) {
				((Action)(conn._listener))();
				// Connections made with once are disconnected right after their call.
				if (!conn.stayInList) {
					conn.dispose();
				}
			}
			didEmit(head);
		}
	}
}
