/*
 * Plays the step on any frame where the line draw's completion crosses m_percentage, in either
 * direction.
 */
using UnityEngine;

public class PlayOnRaycastLineDrawPercentage : MonoBehaviour {

	public RaycastLineDraw m_lineDraw;

	public float m_percentage = 0.5f;

	public PlayAndComplete m_playAndComplete;

	public bool m_oneShot = false;

	private float _lastPercentage;

	void OnEnable() {
		_lastPercentage = 0;
	}

	void Update() {
		if ( m_lineDraw.m_percentComplete != _lastPercentage ) {
			float min = Mathf.Min( m_lineDraw.m_percentComplete, _lastPercentage );
			float max = Mathf.Max( m_lineDraw.m_percentComplete, _lastPercentage );

			// Example: a move from 0.4 to 0.6 gives min 0.4 and max 0.6, so a 0.5 threshold fires.
			// A value landing exactly on the threshold also counts.
			if ( m_percentage >= min && m_percentage <= max ) {
				m_playAndComplete.Play();

				if ( m_oneShot ) {
					enabled = false;
				}
			}

			_lastPercentage = m_lineDraw.m_percentComplete;
		}
	}

}
