/*
 * Activates the shared audio source object when any flickable is flicked and deactivates it when
 * any listed PlayAndComplete completes. The sound therefore runs from a flick to the next
 * completion. The Disposer added in Awake holds all the connections.
 */
using UnityEngine;
using com.bravavel.util;

public class LostPenguinsSlideSoundController : MonoBehaviour
{
	public GameObject m_audioSource;
	public Flickable[] m_flickables;
	public PlayAndComplete[] m_playAndCompletes;
	
	private Disposer _disposer;

	void Awake()
	{
		this._disposer = this.gameObject.AddComponent<Disposer>();
		foreach(Flickable f in this.m_flickables)
		{
			this._disposer.connect(f.FlickedSignal,delegate ()
				{
					m_audioSource.SetActive(true);
				});
		}
		foreach(PlayAndComplete p in this.m_playAndCompletes)
		{
			this._disposer.connect(p.CompletedSignal,delegate ()
				{
					m_audioSource.SetActive(false);
				});
		}
	}
	
}
