using UnityEngine;
using com.bravavel.util;


//
// Use this component if you need a mouse down handler
// that will emit a signal. Useful in dynamic situations
// where you may have pre-existing or lack the use of a handler.

public class OnMouseDownSignal : MonoBehaviour 
{
	protected Signal _clickedSignal = new Signal();
	protected Signal<OnMouseDownSignal> _clickedExtraSignal = new Signal<OnMouseDownSignal>();
	
	private bool _emitted;
	public bool m_oneShot;
	
	public Signal ClickedSignal { get { return _clickedSignal; } }
	public Signal<OnMouseDownSignal> ClickedExtraSignal { get { return _clickedExtraSignal; } }
	
	private void OnEnable()
	{
		_emitted = false;
	}
	
	private void OnMouseDown()
	{
		// Taps are ignored while paused and do not use up a one-shot.
		if (GlobalSettings.isPaused.@_)
		{
			return;
		}	
		
		// A one-shot emits once per enable; OnEnable clears the flag.
		if (!m_oneShot || (m_oneShot && !_emitted))
		{
			_emitted = true;
			_clickedSignal.emit();
			_clickedExtraSignal.emit(this);
		}
	}
}
