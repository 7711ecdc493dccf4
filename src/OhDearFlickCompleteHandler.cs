/*
 * Steps through one in-animation and out-animation pair per successful flick, using _currentIndex
 * across the callbacks, and emits VictorySignal after the last pair. Each flick runs m_setup and
 * the current in-animation, then snaps the sled back and plays the out-animation. Re-enabling
 * m_flickController runs its OnEnable, which arms the next attempt.
 */
using UnityEngine;
using com.bravavel.util;

public class OhDearFlickCompleteHandler : VictorySignaller 
{
	private int _currentIndex;
	
	public SelectAndDrag m_selectAndDrag;
	public OhDeerFlickController m_flickController;
	public SnapBackToStart m_sled;
	public Collider m_endCollider;
	
	public PlayAndComplete m_setup;
	public PlayAndComplete[] m_inAnimations;
	public PlayAndComplete[] m_outAnimations;
	
	protected Disposer _disposer;
	
	void Awake()
	{
		_disposer = this.gameObject.AddComponent<Disposer>();
		
		_currentIndex = 0;
		
		_disposer.connect(m_flickController.flickCompleteSignal, FlickComplete);
	}//..	Awake
	
	private void FlickComplete()
	{
		m_endCollider.enabled = false;
		m_sled.GetComponent<Rigidbody>().velocity = Vector3.zero;
		
		m_setup.Play();
		
		// m_outAnimations needs at least as many entries as m_inAnimations, since both are read at
		// the same index.
		_disposer.connect(m_inAnimations[_currentIndex].CompletedSignal, AniInComplete);
		m_inAnimations[_currentIndex].Play();
	}//..	END FlickComplete
	
	private void AniInComplete()
	{
		_disposer.add(m_sled.snapBackCompleteSignal.connect(SnapBackComplete).once());
		m_sled.SnapBack();
	}//..	END AniInComplete
	
	private void SnapBackComplete()
	{
		_disposer.connect(m_outAnimations[_currentIndex].CompletedSignal, AniOutComplete);
		
		// Flicking is re-enabled only when another scene follows, not after the last one.
		if(_currentIndex < m_inAnimations.Length - 1)
		{
			m_selectAndDrag.enabled = true;
			m_endCollider.enabled = true;
			m_flickController.enabled = true;
		}
		
		m_outAnimations[_currentIndex].Play();
		// Advanced after the out-animation starts; with 2 scenes it becomes 1 after the first and
		// 2 after the second.
		_currentIndex++;
	}//..	END SnapBackComplete
	
	private void AniOutComplete()
	{
		// Only the last out-animation finds the index past the end: with 2 scenes, 1 < 2 does
		// nothing and 2 >= 2 emits victory.
		if(_currentIndex >= m_inAnimations.Length)
		{
			VictorySignal.emit();
			this.enabled = false;
			m_selectAndDrag.enabled = false;
			m_endCollider.enabled = false;
			m_flickController.enabled = false;
		}
		else{
			
		}
	}//..	AniOutComplete
}//..	END OhDearFlickCompleteHandler
