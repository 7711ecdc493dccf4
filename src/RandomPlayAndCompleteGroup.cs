/*
 * Plays one random child per call and completes at once. With m_doNotPlayLast on and more than one
 * child, it never repeats the previous pick.
 */
using UnityEngine;

public class RandomPlayAndCompleteGroup : PlayAndComplete {

	public bool m_doNotPlayLast = true;
	public PlayAndComplete[] m_playAndCompletes;

	/// <summary>
	/// Starts at 0, so the very first pick also avoids index 0 when m_doNotPlayLast is on.
	/// </summary>
	private int _last;

	public override void Play()
	{
		int next = Random.Range(0, m_playAndCompletes.Length);

		while(m_doNotPlayLast && m_playAndCompletes.Length > 1 && next == _last)
		{
			next = Random.Range(0, m_playAndCompletes.Length);
		}

		m_playAndCompletes[next].Play();
		_last = next;

		Complete();
	}

}
