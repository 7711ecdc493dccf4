/*
 * Plays a per-object animation when MultiSelectAndDrag selects or deselects one of its colliders.
 * It finds that collider's position in m_colliders and plays the entry at the same index in the
 * selected or deselected array. Colliders whose Flickable has reported a flick are skipped on
 * deselect.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;

public class ComeHomePigsSelectionHandler : MonoBehaviour
{

	public MultiSelectAndDrag m_selectAndDrag;
	public List<Flickable> m_flickables;
	public List<Collider> m_colliders;
	public PlayAndComplete[] m_selectedPlayAndCompletes;
	public PlayAndComplete[] m_deselectedPlayAndCompletes;

	protected Disposer _disposer;

	private List<Collider> _flickedColliders = new List<Collider>();

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();

		_disposer.connect(m_selectAndDrag.SelectedSignal, HandleSelect);
		_disposer.connect(m_selectAndDrag.DeselectedSignal, HandleDeselect);

		foreach(Flickable flickable in m_flickables)
		{
			_disposer.connect(flickable.FlickedExtraSignal, HandleFlicked);
		}
	}

	public void HandleSelect(Collider collider)
	{
		// m_colliders and both PlayAndComplete arrays must list their objects in the same order.
		int index = m_colliders.IndexOf(collider);
		m_selectedPlayAndCompletes[index].Play();
	}

	public void HandleDeselect(Collider collider)
	{
		if(!_flickedColliders.Contains(collider))
		{
			int index = m_colliders.IndexOf(collider);
			m_deselectedPlayAndCompletes[index].Play();
		}
	}

	public void HandleFlicked(Flickable flickable)
	{
		// Once a collider is recorded here, its deselect animation is never played again, and
		// repeats in the list change nothing.
		_flickedColliders.Add(flickable.GetComponent<Collider>());
	}

}
