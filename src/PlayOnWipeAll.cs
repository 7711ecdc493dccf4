/*
 * Plays m_playAndComplete once its section count of WipedSignal emissions has arrived, then
 * disposes every connection so nothing more is counted. Every emission counts, including repeats
 * from the same section.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnWipeAll : MonoBehaviour
{
	
	public WipeSection[] m_wipeSections;
	public PlayAndComplete m_playAndComplete;

	protected Disposer _disposer;

	private int _wipedCount;

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();

		foreach(WipeSection wipeSection in m_wipeSections)
		{
			_disposer.connect(wipeSection.WipedSignal, IncrementWiped);
		}
	}

	private void IncrementWiped()
	{
		_wipedCount++;

		if(_wipedCount == m_wipeSections.Length)
		{
			m_playAndComplete.Play();
			_disposer.dispose();
		}
	}

}
