/*
 * Coordinates the level markers under this object. Awake collects every child LevelSelector and
 * routes their clicks to HandleSelectorClicked, which records the selection, plays a click sound
 * and emits m_levelSelectorClicked. Without the jungle purchase, it also stores the normal local
 * positions of markers 17 and 18 and moves them to locked spots. Markers are grouped five per
 * world in child order, so the world methods use indices world*5 to world*5+4. Other methods
 * toggle clicks on all markers, pick a priority marker, find an unlocked one and reload states.
 */
using UnityEngine;
using com.bravavel.util;

public class LevelSelectorController : MonoBehaviour
{
	public AudioSource m_clickedAudioSource;
	public AudioClip m_clickedAudioClip;

	public Transform m_level17LockedTrans;
	public Transform m_level18LockedTrans;

	protected LevelSelector _curSelected;
	protected LevelSelector[] _aLevelSelectors;
	protected Disposer _disposer;
	protected LevelSelector _priorityLevel;

	public Vector3 _level17NormalPos;
	public Vector3 _level18NormalPos;

	[HideInInspector]
	public Signal m_levelSelectorClicked = new Signal();

	public LevelSelector curSelected
	{
		get
		{
			return _curSelected;
		}
		set
		{
			_curSelected = value;
		}
	}

	public LevelSelector priorityLevel
	{
		get
		{
			return _priorityLevel;
		}
		set
		{
			_priorityLevel = value;
		}
	}

	private void Awake()
	{
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}

		// The array follows hierarchy order, which every index-based lookup in this class relies
		// on.
		_aLevelSelectors = gameObject.GetComponentsInChildren<LevelSelector>();
		for(int i=0; i<_aLevelSelectors.Length; ++i)
		{
			_disposer.connect(_aLevelSelectors[i].clickedSignal, HandleSelectorClicked);
		}

		if(!GlobalSettings.iapJunglePurchased)
		{
			// Requires at least 19 markers; the normal positions are stored as local but the
			// locked ones are applied as world positions.
			Vector3 pos = _aLevelSelectors[17].transform.localPosition;
			_level17NormalPos = new Vector3(pos.x, pos.y, pos.z);
			pos = _aLevelSelectors[18].transform.localPosition;
			_level18NormalPos = new Vector3(pos.x, pos.y, pos.z);
			_aLevelSelectors[17].transform.position = m_level17LockedTrans.position;
			_aLevelSelectors[18].transform.position = m_level18LockedTrans.position;
		}
	}

	public void HandleSelectorClicked(LevelSelector level)
	{
		_curSelected = level;
		m_clickedAudioSource.PlayOneShot(m_clickedAudioClip);
		m_levelSelectorClicked.emit();
	}

	public void DisableSelectors()
	{
		for(int i=0; i<_aLevelSelectors.Length; ++i)
		{
			// Only stops the click signal; colliders stay enabled.
			_aLevelSelectors[i].m_mouseEnabled = false;
		}
	}

	public void EnableSelectors()
	{
		for(int i=0; i<_aLevelSelectors.Length; ++i)
		{
			_aLevelSelectors[i].m_mouseEnabled = true;
		}
	}

	public LevelSelector SetLevelPriority(WorldNameEnum world)
	{
		LevelSelector l = null;

		int start = 0;
		int end = 0;
		// Checks every world's markers in order, whatever world is passed in. The first one in
		// state 2 becomes the priority.
		for(int i=0; i<_aLevelSelectors.Length/5; ++i)
		{
			// Example: i = 2 covers markers 10 to 14. Markers beyond the last full group of five
			// are never checked, so 22 markers give four groups (0 to 19).
			start = i * 5;
			end = start + 5;
			for(int j=start; j<end; ++j)
			{
				l = _aLevelSelectors[j];

				if(l.state == (int)StateEnum.LEVEL_NEW)
				{
					l.SetPriority(true);
					_priorityLevel = l;
					return l;
				}
			}
		}

		// If none is in state 2, start and end are left at the last world's markers from the last
		// pass. A random marker that is not coming soon is picked there; if all five are -1, none is.
		if(System.Array.FindIndex(_aLevelSelectors, start, end - start, s => s.state != -1) < 0)
		{
			return null;
		}
		// Random.Range with ints excludes end, so the pick is start to end-1. FindIndex above
		// guarantees a non -1 marker, so the loop ends. With fewer than five markers, the outer
		// loop never runs: start and end stay 0, FindIndex searches zero items and null is
		// returned.
		int level = UnityEngine.Random.Range(start, end);
		while(_aLevelSelectors[level].state == -1)
		{
			level = UnityEngine.Random.Range(start, end);
		}

		l = _aLevelSelectors[level];
		l.SetPriority(true);
		_priorityLevel = l;
		return l;
	}

	public LevelSelector GetUnlockingLevel(WorldNameEnum world)
	{
		LevelSelector l = null;
		// Example: world 2 covers markers 10 to 14.
		int START_INDEX = (int)world * 5;
		int END_INDEX = START_INDEX + 5;

		for(int i=START_INDEX; i<END_INDEX; ++i)
		{
			l = _aLevelSelectors[i];
			
			// Returns the first unlocked marker in the world, or null if there is none.
			if(l.state == (int)LevelStateEnum.UNLOCKED)
			{
				return l;
			}
		}	
		return null;
	}

	public void UpdateLevelSelectors(WorldNameEnum world)
	{
		int START_INDEX = (int)world * 5;
		int END_INDEX = START_INDEX + 5;
		for(int i=START_INDEX; i<END_INDEX; ++i)
		{
			// The same index i is used for both arrays, so child order must match the order of
			// levelStates. Each assignment also reapplies the marker's visuals.
			_aLevelSelectors[i].state = GlobalSettings.levelStates[i];
		}
	}

}
