/*
 * Records each frame's position change and time span while enabled, and sums the changes that fall
 * inside a requested time window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovementTracker : MonoBehaviour
{
	private List<MovementDelta> _deltas;
	private Vector3 _lastPosition;
	
	public bool m_trackOnAwake;
	
	private struct MovementDelta {
		public Vector3 m_delta;
		public float m_startTime;
		public float m_duration;
	}
	
	// Use this for initialization
	void Awake () {
		_deltas = new List<MovementDelta>();
		if (m_trackOnAwake) {
			StartTracking();
		} else {
			StopTracking();
		}
	}

	void Update () {
		var movement = new MovementDelta { m_delta = transform.position - _lastPosition,
			m_duration = Time.deltaTime,
			m_startTime = Time.time - Time.deltaTime };
		_deltas.Add(movement);
		_lastPosition = transform.position;
	}
	
	public void ClearDeltas() {
		_deltas.Clear();
	}
	
	/// <summary>
	/// Resets the reference position, so the first delta after resuming leaves out movement made
	/// while stopped.
	/// </summary>
	public void StartTracking() {
		_lastPosition = transform.position;
		enabled = true;
	}
	
	public void StopTracking() {
		enabled = false;
	}
	
	public Vector3 GetDelta(float duration) {
		return GetDelta(Time.time - duration, duration);
	}
	
	public Vector3 GetDelta(float startTime, float duration) {
		var endTime = startTime + duration;
		Vector3 returnValue = Vector3.zero;
		// The bounds are strict: for startTime 9.5 and duration 0.5, only frames that start after
		// 9.5 and end before 10 count, so frames touching either edge are left out.
		foreach (MovementDelta delta in _deltas.Where((MovementDelta md) => md.m_startTime > startTime && (md.m_startTime + md.m_duration) < endTime)) {
			returnValue += delta.m_delta;
		}
		
		return returnValue;
	}
}
