/*
 * Gathers IDisposable handles, including connections made through the connect overloads, and
 * disposes them all on dispose or when the component is destroyed. add and connect return the same
 * Disposer so calls can be chained.
 */
using System;
using UnityEngine;
using com.bravavel.util;
using System.Collections.Generic;


namespace com.bravavel.util
{
	public class Disposer : MonoBehaviour, IDisposable
	{
		private List<IDisposable> _disposables;
		
		public Disposer ()
		{
			_disposables = new List<IDisposable>();
		}
		
		public Disposer add(IDisposable disposable) {
			_disposables.Add(disposable);
			return this;
		}
		
		public bool remove(IDisposable disposable) {
			return _disposables.Remove(disposable);
		}
		
		public Disposer connect(Signal signal, Action listener) {
			add(signal.connect(listener));
			return this;
		}
		
		public Disposer connect<T>(Signal<T> signal, Action<T> listener) {
			add(signal.connect(listener));
			return this;
		}
		
		public Disposer connect<T,U>(Signal<T,U> signal, Action<T,U> listener) {
			add(signal.connect(listener));
			return this;
		}
		
		public void OnDestroy()
		{
			freeDisposables();
		}
		
		public void dispose() {
			freeDisposables();
		}
	
		private void freeDisposables() {
			// A fresh list goes in before the loop, so changes made during disposal don't touch
			// the list being walked. A second call then finds nothing to dispose.
			var disposables = _disposables;
			_disposables = new List<IDisposable>();
			foreach (var disposable in disposables) {
				disposable.dispose();
			}
		}
	}
}
