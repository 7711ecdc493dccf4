using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Fires once the pather has kept moving inside this trigger for m_duration seconds of accumulated
/// movement time.
/// </summary>
[RequireComponent(typeof(Collider))]
public class SignalOnTriggerScribble : MonoBehaviour
{
	public Signal OnTriggerSignal = new Signal();
	public Signal<float> OnScribbleSignal = new Signal<float>();
	
	public Collider m_patherCollider;
	
	public float m_duration = 1.0f;
	
	public bool m_disableOnTrigger = true;
	
	public bool m_resetOnExit = false;
	
	private int _triggerCount;
	private float _timeElapsed;
	private float _signalTime;
	/// <summary>
	/// Starts far away; OnTriggerEnter sets it before any movement inside is counted.
	/// </summary>
	private Vector3 _lastPatherPos = new Vector3(float.MinValue, float.MinValue, float.MinValue);
	
	// Update is called once per frame
	void Update ()
	{	
		// Movement is counted only while the pather is inside the trigger.
		if(_timeElapsed > m_duration)
		{
			OnTriggerSignal.emit();
			_timeElapsed = 0.0f;
			
			if(m_disableOnTrigger)
				this.enabled = false;
		}
		else
		{
			
			float dist = Vector3.Distance(_lastPatherPos, m_patherCollider.transform.position);
			
			//check if movement is in some tolerance range - to account for some noise from the controls
			if(dist > 0.05f && _triggerCount > 0)
			{
				_timeElapsed += Time.deltaTime;
				_lastPatherPos = m_patherCollider.transform.position;
				// Progress runs from 0 to 1 and can pass 1 slightly on the last frame before the
				// trigger fires.
				OnScribbleSignal.emit(_timeElapsed/m_duration);
			}
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(m_patherCollider == other)
		{
			_lastPatherPos = m_patherCollider.transform.position;
			_triggerCount++;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(m_patherCollider == other)
		{	
			if(m_resetOnExit)
				_timeElapsed = 0.0f;
			_triggerCount--;
		}	
	}
}
