/*
 * Plays m_playAndComplete on every m_interval-th tap counted across all trackers together;
 * enabling the component resets the count.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnCumulativeTapCount : MonoBehaviour 
{
	public int m_interval = 8;
	public RapidTapTracker[] m_tapTrackers;
	
	private int _tapCount;
	public PlayAndComplete m_playAndComplete;
	
	private Disposer _disposer;
	
	void Awake()
	{
		_disposer = this.gameObject.AddComponent<Disposer>();
		
		foreach(RapidTapTracker tapTracker in m_tapTrackers)
		{
			_disposer.connect(tapTracker.tappedSignal, IncrementTaps);
		}
	}//..	END Awake
	
	void OnEnable()
	{
		_tapCount = 0;
	}
	
	private void IncrementTaps()
	{
		_tapCount++;
		// With 8, taps 8, 16 and 24 wrap to 0 and play. m_interval must be non-zero, or % throws.
		_tapCount %= m_interval;
		
		if(_tapCount == 0)
		{
			m_playAndComplete.Play();
		}
	}//..	END IncrementTaps
}//..	END PlayOnCumulativeTapCount
