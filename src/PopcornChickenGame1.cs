/*
 * Runs a search game with hidden piles. Awake loads the voice clips, places each pile at a
 * different random active position and connects each pile's trigger. Play turns on dragging and
 * inactivity prompts. Entering a pile's trigger runs FoundPile, which picks a voice line, plays it
 * through the ActionChain and then calls EndGame. EndGame stops the chain, may grant the reward
 * and calls Complete. _endTutorialSignal and foundChickaletta give other components the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class PopcornChickenGame1 : PlayAndComplete
{
	protected const string NOT_CHICK = "Chase/chase_87_4";
	protected const string FOUND_CHICK = "Chase/chase_87_9";
	protected const string INACTIVE = "Ryder/ryder_87_8_alt";
	public SoundFXPlayer m_soundFx;
	
	public GameObject[] m_piles;
	public GameObject m_cameraTarget;
	public GameObject m_dragObject;
	public Transform[] m_pilePositions;
	public AudioSource m_droneBgSource;
	public float m_droneMovePitch;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _active;
	protected int _numPilesFound;
	protected bool _foundChickaletta;
	/// <summary>
	/// Starts true, but FoundPile overwrites it before EndGame reads it.
	/// </summary>
	protected bool _rewardEarned = true;
	
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal { get{ return _endTutorialSignal; } }
	public bool foundChickaletta { get{ return _foundChickaletta; } }
	
	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(NOT_CHICK, NOT_CHICK, 1f);
		m_soundFx.LoadAudioClipLocalizable(FOUND_CHICK, FOUND_CHICK, 1f);
		m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1f);
		
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
			_disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain)
			_chain = gameObject.AddComponent<ActionChain>();

		for(int i=0; i<m_piles.Length; ++i)
		{
			var idx = i;
			// once() means each pile reports only its first trigger entry. The captured idx copy
			// keeps each lambda tied to its own pile rather than to the shared loop variable.
			m_piles[i].GetComponent<OnTriggerEnterEmitSignal>().OnTriggerSignal.connect(
				(Collider)=>{	FoundPile(idx);	}).once();
		}

		// Select N positions randomly from the list
		var positionsToChooseFrom = new List<Transform>(m_pilePositions);
		// The index only moves forward when nothing is removed, so an item that shifts into a
		// removed slot is still checked.
		for(int i=0; i<positionsToChooseFrom.Count;)
		{
			if(!positionsToChooseFrom[i].gameObject.activeSelf)
				positionsToChooseFrom.RemoveAt(i);
			else
				i++;
		}
		// Removing each chosen position means no two piles share one. There must be at least as
		// many active positions as piles.
		for(int i=0; i<m_piles.Length; ++i)
		{
			var idx = UnityEngine.Random.Range (0, positionsToChooseFrom.Count);
			m_piles[i].transform.SetParent(positionsToChooseFrom[idx]);
			m_piles[i].transform.localPosition = Vector3.zero;
			m_piles[i].transform.localRotation = Quaternion.identity;
			m_piles[i].transform.localScale = Vector3.one;
			positionsToChooseFrom.RemoveAt(idx);
		}
		// Positions that received no pile are destroyed.
		for(int i=0; i<positionsToChooseFrom.Count; ++i)
		{
			GameObject.Destroy(positionsToChooseFrom[i].gameObject);
		}
		
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}
	
	private void Update()
	{
		// While Fire1 is held the drone plays at the move pitch, otherwise at normal pitch.
		m_droneBgSource.pitch = Input.GetButton("Fire1") ? m_droneMovePitch : 1;
	}
	
	public override void Play()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;
		m_dragObject.SetActive(true);
	}
	
	protected void EndGame()
	{
		_inactiveSignaler.Running = false;
		_inactivitySignal.dispose();

		_chain.stopAll();
		
		if(_rewardEarned)
		{
			GlobalSettings.rewardEarnedState[RescueRewards.EyeInTheSky] = true;
		}
		
		Complete();
	}
	
	protected void HandleInactivity(bool firstTime)
	{
		// Plays the inactivity prompt, then sets the signaler running again so it can fire later.
		_disposer.add(_chain.run( // We splice directly in
			new Sequence(					
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVE)),
				new CallFunction(()=>{
					_inactiveSignaler.Running = true;
				})
			)
		));
	}
	
	protected void FoundPile(int idx)
	{
		_endTutorialSignal.emit();
		m_dragObject.SetActive(false);
		_inactiveSignaler.Running = false;

		m_cameraTarget.transform.position = m_piles[idx].transform.position;
		
		// The reward is earned only once the number of found piles equals m_piles.Length.
		_rewardEarned = (++_numPilesFound) == m_piles.Length;
		
		// The third find always counts as the chick and the second counts with 50% odds. A first
		// find never does, and neither does any find past the third.
		_foundChickaletta = _numPilesFound == 3 || (_numPilesFound == 2 && UnityEngine.Random.value < 0.5f);
		var soundUsed = _foundChickaletta ? FOUND_CHICK : NOT_CHICK;

		_disposer.add(_chain.run( // We splice directly in
			new Sequence(					
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(soundUsed)),
				new CallFunction(()=>{
					// EndGame runs before the pile is hidden, after the voice line has finished.
					EndGame();
					m_piles[idx].SetActive(false);
				})
			)
		));
	}
}
