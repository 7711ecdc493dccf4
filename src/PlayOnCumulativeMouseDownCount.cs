/*
 * Counts clicks across all emitters and plays m_playAndComplete on every m_interval-th click. With
 * 8, clicks 8, 16 and 24 trigger it. The count restarts whenever the component is enabled.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnCumulativeMouseDownCount : MonoBehaviour
{

	public OnMouseDownSignal[] m_emitters;
	public PlayAndComplete m_playAndComplete;
	public int m_interval = 8;

	private int _emitCount;

	private Disposer _disposer;

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();

		foreach(OnMouseDownSignal emitter in m_emitters)
		{
			_disposer.connect(emitter.ClickedSignal, IncrementEmit);
		}
	}

	void OnEnable()
	{
		_emitCount = 0;
	}

	private void IncrementEmit()
	{
		_emitCount++;
		_emitCount %= m_interval;

		if(_emitCount == 0)
		{
			m_playAndComplete.Play();
		}
	}

}
