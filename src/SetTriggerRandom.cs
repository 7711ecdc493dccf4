/*
 * Fires an animator trigger, and optionally plays a sound, at random intervals between the minimum
 * and maximum times.
 */
using System;
using UnityEngine;

public class SetTriggerRandom : MonoBehaviour
{
	public float m_minTime;
	public float m_maxTime;
	public Animator m_animator;
	public string m_triggerName;
	public AudioSource m_audioSource;
	private float _timeLeft;

	private void Awake()
	{
		// Without a trigger name the component removes itself. If no animator is assigned, it uses
		// the one on its own object.
		if(m_triggerName == string.Empty)
			Destroy(this);
		if(m_animator == null)
			m_animator = GetComponent<Animator>();
	}

	private void Start()
	{
		Reset();
	}

	private void Update()
	{
		_timeLeft -= Time.deltaTime;
		if(_timeLeft < 0)
		{
			m_animator.SetTrigger(m_triggerName);
			if(m_audioSource != null)
			{
				m_audioSource.Play();
			}
			Reset();
		}
	}

	public void Reset()
	{
		// The wait is spread evenly from min to max; for example, with min 2, max 5 and a random
		// value of 0.4 the wait is 3.2 seconds.
		_timeLeft = UnityEngine.Random.value*(m_maxTime-m_minTime) + m_minTime;
	}
}
