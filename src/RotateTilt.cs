/*
 * Rocks each target RectTransform back and forth around its forward axis with LeanTween,
 * optionally on Start. It pauses or resumes those tweens whenever the global pause flag changes,
 * and drops that subscription on destroy.
 */
using UnityEngine;
using com.bravavel.util;

public class RotateTilt : MonoBehaviour
{
	public RectTransform[]	m_targets;
	public float	m_angle = -20f;
	public int		m_numberOfTilts = 1;
	public float	m_tiltDuration = 0.5f;
	public bool		m_playOnStart = true;
	
	protected SignalConnection _pauseConnection;
	
	private void Start()
	{
		if (m_playOnStart)
		{
			Tilt();
		}

		_pauseConnection = GlobalSettings.isPaused.changed.connect(PauseChanged);
	}
	
	public void Tilt()
	{
		for (int i = 0; i < m_targets.Length; i++)
		{
			// Cancelling first keeps a previous tilt from stacking its rotation onto the new one.
			LeanTween.cancel(m_targets[i].gameObject);
			// Ping-pong with repeat set to tilts times two makes one tilt a swing out and back;
			// the default 1 tilt gives 2 legs of 0.5 s each. Estimated time lets the tween run off
			// real time rather than scaled time.
			LeanTween.rotateAround(m_targets[i], Vector3.forward, m_angle, m_tiltDuration).setLoopType(LeanTweenType.pingPong).setRepeat(m_numberOfTilts*2).setUseEstimatedTime(true);
		}
	}

	public void Tilt(float angle, float tiltDuration, int numberOfTilts)
	{
		m_angle = angle;
		m_tiltDuration = tiltDuration;
		m_numberOfTilts = numberOfTilts;
		Tilt();
	}

	protected void PauseChanged(bool isPaused, bool wasPaused)
	{
		for (int i = 0; i < m_targets.Length; i++)
		{
			if (isPaused)
			{
				LeanTween.pause(m_targets[i].gameObject);
			}
			else
			{
				LeanTween.resume(m_targets[i].gameObject);
			}
		}
	}

	void OnDestroy()
	{
		_pauseConnection.dispose();
	}
}
