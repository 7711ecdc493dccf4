/*
 * Plays its children in round-robin order, one per call, and completes at once without waiting for
 * that child.
 */
using UnityEngine;

public class CyclePlayAndCompleteGroup : PlayAndComplete {

	public PlayAndComplete[] m_playAndCompletes;

	private int _current;

	public override void Play()
	{
		m_playAndCompletes[_current].Play();

		_current++;
		_current %= m_playAndCompletes.Length;

		Complete();
	}

}
