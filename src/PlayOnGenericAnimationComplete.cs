/*
 * Plays the step whenever the emitter's animation-complete signal fires. The connection is held by
 * a Disposer added to this object.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnGenericAnimationComplete : MonoBehaviour {
	public GenericAnimationComplete m_emitter;
	public PlayAndComplete          m_playAndComplete;

	private Disposer _disposer;

	void Awake() {
		_disposer = gameObject.AddComponent<Disposer>();
		_disposer.connect( m_emitter.aniCompleteSignal, m_playAndComplete.Play );

	}
}
