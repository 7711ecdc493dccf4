using System;

namespace com.bravavel.util
{
	public class SignalConnection : IDisposable
	{
		/// <summary>
		/// False removes the connection after its first dispatch.
		/// </summary>
		public bool stayInList; //for becoming IDisposable and signal being able to tell if it should dispose after emitting
		public SignalConnection _next; //for linked list usage
		
		public object _listener;//(System.Delegate)
		private SignalBase _signal;
		
		public SignalConnection(SignalBase signal, object listener)
		{
			_signal = signal;
			_listener = listener;
			stayInList = true;
		}
		
		public SignalConnection once() 
		{
			stayInList = false;
			return this;
		}
		
		//for IDisposable
		public void dispose() 
		{
			// Clearing _signal makes a second dispose a no-op.
			if(_signal != null)
			{
				_signal.disconnect(this);
				_signal = null;
			}
		}
	}
}
