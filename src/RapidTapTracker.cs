/*
 * Counts taps on this object's collider while the game isn't paused, records their timing and
 * emits tappedSignal after each tap.
 */
using com.bravavel.util;
using UnityEngine;

public class RapidTapTracker : MonoBehaviour 
{
	int _numTaps = 0;
	float _timeSinceLastTap = 0.0f;
	float _timeBetweenLastTaps = 0.0f;
	
	public int numTaps {
		get {
			return _numTaps;
		}
	}
	
	public float timeSinceLastTap {
		get {
			return _timeSinceLastTap;
		}
	}
	
	public float timeBetweenLastTaps {
		get {
			return _timeBetweenLastTaps;
		}
	}

	public Signal tappedSignal = new Signal(null);
	
	void Awake()
	{
		Reset();
	}
	
	void Tapped()
	{
		if (GlobalSettings.isPaused.value) {
			return;
		}

		// Before any tap the stored time is zero, so the first interval equals Time.time.
		_timeBetweenLastTaps = Time.time - _timeSinceLastTap;
		_timeSinceLastTap = Time.time;
		_numTaps++;
		
		tappedSignal.emit();
	}
	
	public void Reset()
	{
		// Clears only the count; the timings are kept.
		_numTaps = 0;
	}
	
	void OnMouseDown()
	{
		Tapped();
	}
}
