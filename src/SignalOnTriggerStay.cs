/*
 * Emits StaySignal once a listed collider has stayed inside this trigger for m_duration seconds,
 * then disables this component so Update stops checking.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;

[RequireComponent(typeof(Collider))]
public class SignalOnTriggerStay : MonoBehaviour
{
	public List<Collider> m_colliders;
	public float m_duration = 1f;

	private int _triggerCount = 0;
	private float _signalTime = 0;

	public Signal StaySignal = new Signal();

	void Start()
	{
		_triggerCount = 0;
	}

	void Update()
	{
		if (this._triggerCount > 0 && this._signalTime < Time.time)
		{
			Debug.Log("Stay");
			StaySignal.emit();
			this.enabled = false;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (m_colliders.Contains(other))
		{
			_triggerCount++;
			// The timer starts only when the count goes from 0 to 1, so later entries do not
			// extend it. For example, entering at time 5 with a duration of 1 signals on the first
			// frame after time 6.
			if (_triggerCount == 1)
			{
				_signalTime = Time.time + m_duration;
			}
		}
	}
	void OnTriggerExit(Collider other)
	{
		if (m_colliders.Contains(other))
		{
			_triggerCount--;
		}
	}
}
