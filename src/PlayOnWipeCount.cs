using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Counts WipedSignal emissions across all sections and plays m_playAndComplete on every
/// m_interval-th one. With 8, wipes 8 and 16 trigger it. The count restarts whenever the component
/// is enabled.
/// </summary>
public class PlayOnWipeCount : MonoBehaviour
{

	public WipeSection[] m_wipeSections;
	public PlayAndComplete m_playAndComplete;
	public int m_interval = 8;

	private int _wipeCount;

	private Disposer _disposer;
	
	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		
		foreach(WipeSection wipeSection in m_wipeSections)
		{
			_disposer.connect(wipeSection.WipedSignal, IncrementWipes);
		}
	}

	void OnEnable()
	{
		_wipeCount = 0;
	}
	
	private void IncrementWipes()
	{
		_wipeCount++;
		_wipeCount %= m_interval;
		
		if(_wipeCount == 0)
		{
			m_playAndComplete.Play();
		}
	}

}
