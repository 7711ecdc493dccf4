using System;

namespace com.bravavel.util
{
	/// <summary>
	/// Holds a value that emits (new, old) on change.
	/// </summary>
	public class Value<T>
	{
		protected T _value;
		private Signal<T,T> _changed;
		
		public Value(T value, Action<T,T> listener = null) 
		{
			_value = value;
			_changed = null;
			if (listener != null) {
				_changed = new Signal<T,T>(listener);
			}
		}
		
		public virtual T _ 
		{
			get {
				return _value;
			}
			set {
				var oldValue = _value;
				// Assigning an equal value changes nothing and emits nothing.
				if (!Equals(value, oldValue)) {
					_value = value;
					if (_changed != null) {
						_changed.emit(value, oldValue);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads the same value as _.
		/// </summary>
		public T value
		{
			get {
				return _;
			}
		}
		
		public Signal<T,T> changed
		{
			get {
				// Created lazily; assignments to this property are ignored.
				if (_changed == null) {
					_changed = new Signal<T,T>();
				}
				return _changed;
			} 
			set {}
		}
		
		/// <summary>
		/// Use this for immediately updating a listener and then having it listen for future value changes.
		/// </summary>
		/// <param name='listener'>
		/// The function that will be called when the value changes.
		/// </param>
		public IDisposable watch(Action<T,T> listener)
		{
			// Called first with (current, current). The returned disposable ends the subscription.
			listener(_value, _value);
			return changed.connect(listener);
		}
		
		public string toString()
		{
			// A null value yields an empty string.
			return string.Empty + _value;
		}
	}
}
