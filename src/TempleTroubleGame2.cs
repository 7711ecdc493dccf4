/*
 * Runs a tile puzzle in which three of six door tiles light up in turn and the player must tap the
 * matching floor tiles. HighlightTiles picks the answer indices and reveals them, and Play wires
 * floor-tile taps and the inactivity timer. Each tap is routed to a correct or incorrect handler;
 * floor tile i pairs with door tile i throughout, and m_correctTileChoices holds the shared
 * answers. Three correct taps chain through timed tweens into the outro, the door opening, the
 * parrot exit and EndGame. EndGame grants the reward only if no wrong tile was ever tapped.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class TempleTroubleGame2 : PlayAndComplete {
	public AudioClip m_parrotSquakSFX;
	public AudioClip m_stoneTileTap;
	public AudioClip m_awardChime;
	public SoundFXPlayer m_soundFx;
	public GameObject[] m_doorTiles;
	public GameObject[] m_floorTiles;
	public GameObject[] m_templeDoors;
	public GameObject m_parrotMatea;
	public CameraPathAnimator m_outroCameraPath;
	public AudioClip m_tileScrapeSFX;
	public AudioClip m_templeDoorsScrapeSFX;
	public Material[] m_tileMaterials;
	[HideInInspector]
	public int[] m_correctTileChoices;
	
	protected int _numCorrectTilesSoFar = 0;
	protected int _numIncorrectTilesSoFar = 0;
	protected Disposer _disposer;
	protected ActionChain _chain;
	protected ActionChain _nonInterruptibleChain;
	protected InactiveSignaler _inactiveSignaler;
	protected SignalConnection _inactivitySignal;
	protected bool _active = false;
	/// <summary>
	/// Indexed by _numCorrectTilesSoFar before it is incremented, so it needs one entry per
	/// required tile; each path is also the key Awake loads it under.
	/// </summary>
	private string[] _correctVO = {"Rubble/rubble_108_1",
										   "Rubble/rubble_108_2",
										   "Rubble/rubble_108_3"};
	/// <summary>
	/// Indexed by _numIncorrectTilesSoFar, which IncorrectTileTapped holds at 2 or below when
	/// reading, so three entries suffice.
	/// </summary>
	private string[] _incorrectVO = {"Rubble/rubble_108_6",
											 "Rubble/rubble_T108_5",
											 "Rubble/rubble_108_7"};
	private string _inactiveVO = "Rubble/rubble_108_9";
	protected int _numTilesNeededToWin = 3;
	/// <summary>
	/// Starts true and is cleared by any wrong tap; EndGame reads it to grant the reward.
	/// </summary>
	protected bool _rewardEarned = true;
	
	public GameObject firstCorrectFloorTile
	{
		// Only meaningful after HighlightTiles has filled m_correctTileChoices.
		get{ return m_floorTiles[m_correctTileChoices[0]]; }
	}
	
	protected Signal _endTutorialSignal = new Signal();
	public Signal EndTutorialSignal
	{
		get{
			return _endTutorialSignal;
		}
	}
	
	void Awake()
	{
		for(int i = 0; i < _correctVO.Length; i++)
			m_soundFx.LoadAudioClipLocalizable(_correctVO[i], _correctVO[i], 1);
		for(int i = 0; i < _incorrectVO.Length; i++)
			m_soundFx.LoadAudioClipLocalizable(_incorrectVO[i], _incorrectVO[i], 1);

		m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO, 1);

		_disposer = gameObject.GetComponent<Disposer>();	
		if(!_disposer) _disposer = gameObject.AddComponent<Disposer>();
		
		_chain = gameObject.GetComponent<ActionChain>();
		if(!_chain) _chain = gameObject.AddComponent<ActionChain>();
		
		// Always a fresh chain, separate from _chain, so the highlight sequence is not halted when
		// EndGame calls _chain.stopAll.
		_nonInterruptibleChain = gameObject.AddComponent<ActionChain>();
		
		// The InactiveSignaler is fetched, not added, so it must already be on this object.
		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		_inactiveSignaler.m_listenForTouch = true;
		_inactiveSignaler.m_listenForAccelerometer = false;
	}
	
	public void HighlightTiles()
	{
		// Choices are drawn first so the reveal below and later tap checks use the same indices;
		// each reveal waits 1.5 s, so the third tile appears 4.5 s after the call.
		RandomizeTileChoices();
		Sequence chain = new Sequence(new Delay(1.5f), 
			new CallFunction(()=>{
							m_doorTiles[m_correctTileChoices[0]].GetComponent<Renderer>().material = m_tileMaterials[m_correctTileChoices[0]];
							m_doorTiles[m_correctTileChoices[0]].GetComponentInChildren<ParticleSystem>().Play();
							}),
			new Delay(1.5f),
			new CallFunction(()=>{m_doorTiles[m_correctTileChoices[1]].GetComponent<Renderer>().material = m_tileMaterials[m_correctTileChoices[1]];
							m_doorTiles[m_correctTileChoices[1]].GetComponentInChildren<ParticleSystem>().Play();
							}),
			new Delay(1.5f),
			new CallFunction(()=>{m_doorTiles[m_correctTileChoices[2]].GetComponent<Renderer>().material = m_tileMaterials[m_correctTileChoices[2]];
							m_doorTiles[m_correctTileChoices[2]].GetComponentInChildren<ParticleSystem>().Play();
							
							}));
		_disposer.add(_nonInterruptibleChain.run(chain));
	}
	
	public override void Play ()
	{
		_inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
		_active = true;
		// Each floor tile's tap signal is routed to TileTapped through the disposer.
		for(int i = 0; i < m_floorTiles.Length; i++)
		{
			_disposer.connect(m_floorTiles[i].GetComponent<OnTapEmitSignal>().tappedSignal, TileTapped);
		}
	}
	
	void RandomizeTileChoices()
	{
		//Shuffle numbers between 0 and the number of desk tiles, and then pick the first numDeskTilesNeeded of those for correct random desk tile choices.
		int[] lotteryNumbers = {0,1,2,3,4,5};
		// Fisher-Yates shuffle of the six indices; a result of {4,1,5,0,2,3} makes the choices
		// {4,1,5}, and the picked entries are always distinct.
		for (int i = lotteryNumbers.Length-1; i > 0; i--) {
 		    int j = Random.Range(0, i + 1);
 		    
 		    int tmp = lotteryNumbers[i];
		    lotteryNumbers[i] = lotteryNumbers[j];
		    lotteryNumbers[j] = tmp;
		}
		
		m_correctTileChoices = new int[_numTilesNeededToWin];
		for(int i = 0; i < _numTilesNeededToWin; i++)
		{
			m_correctTileChoices[i] = lotteryNumbers[i];
		}
	}
	
	void TileTapped(GameObject tile)
	{
		// Any tap restarts the inactivity countdown and resumes it if a hint had paused it.
		_inactiveSignaler.ResetTimer();
		_inactiveSignaler.Running = true;
		
		GetComponent<TempleTroubleTutorial2>().Stop();
		m_soundFx.PlaySoundFXOneShot(m_stoneTileTap);
		// A tile not among the chosen floor tiles counts as a wrong tap.
		for(int i = 0; i < _numTilesNeededToWin; i++)
		{
			if(tile == m_floorTiles[m_correctTileChoices[i]])
			{
				CorrectTileTapped(tile);
				return;
			}
		}
		IncorrectTileTapped(tile);
	}
	
	void CorrectTileTapped(GameObject tile)
	{
		m_soundFx.StopAll();
		GetComponent<TempleTroubleTutorial2>().Stop();
		m_soundFx.PlaySoundFX(_correctVO[_numCorrectTilesSoFar], false, 1f, true);
		m_soundFx.PlaySoundFXOneShot(m_awardChime);
		
		_numCorrectTilesSoFar++;
		// A correct tap resets the wrong-tap streak, so the next wrong tap plays the first
		// incorrect line again.
		_numIncorrectTilesSoFar = 0;
		
		// The floor tile's position in m_floorTiles picks its paired door tile.
		int index = System.Array.IndexOf(m_floorTiles, tile);
		tile.GetComponentInChildren<ParticleSystem>().Play();
		// Disabling the collider blocks a second tap on this tile and marks it as found for
		// GetUntappedCorrectTile.
		tile.GetComponent<Collider>().enabled = false;
		LeanTween.moveLocalY(tile, 0.005f, 0.6f);
		LeanTween.moveLocalY(m_doorTiles[index], -0.0348f, 0.6f);
		m_soundFx.PlaySoundFXOneShot(m_tileScrapeSFX);
		
		if(_numCorrectTilesSoFar >= _numTilesNeededToWin)
		{
			AllCorrectTilesTapped();
		}
	}
	
	void IncorrectTileTapped(GameObject tile)
	{
		_rewardEarned = false;
		m_soundFx.PlaySoundFX(_incorrectVO[_numIncorrectTilesSoFar], false, 1f, true);
		_numIncorrectTilesSoFar++;
		
		if(_numIncorrectTilesSoFar >= 3)
		{
			_numIncorrectTilesSoFar = 2;
			GetComponent<TempleTroubleTutorial2>().HighlightTile(GetUntappedCorrectTile());
		}
	}
	
	GameObject GetUntappedCorrectTile()
	{
		// Returns the first correct tile whose collider is still enabled, or null once all are
		// found.
		for(int i = 0; i < _numTilesNeededToWin; i++)
		{
			var correctTile = m_floorTiles[m_correctTileChoices[i]];
			if(correctTile.GetComponent<Collider>().enabled)
				return correctTile;
		}
		return null;
	}
	
	void AllCorrectTilesTapped()
	{
		_inactiveSignaler.Running = false;
		
		// All colliders are disabled so no tap lands during the outro.
		for(int i = 0; i < m_floorTiles.Length; i++)
		{
			m_floorTiles[i].GetComponent<Collider>().enabled = false;
		}
		
		// Waits 0.6 s, the length of the last tile tween, before the outro.
		LeanTween.delayedCall(0.6f, PlayOutro);
	}
	
	void PlayOutro()
	{
		// The same index is used for both arrays, so m_floorTiles needs at least as many entries
		// as m_doorTiles.
		for(int i = 0; i < m_doorTiles.Length; i++)
		{
			LeanTween.moveLocalY(m_doorTiles[i], -0.13f, 0.7f);
			LeanTween.moveLocalY(m_floorTiles[i], -0.01f, 0.7f);
		}
		m_soundFx.PlaySoundFXOneShot(m_tileScrapeSFX);
		LeanTween.delayedCall(1, OpenTempleDoors);
	}
	
	void OpenTempleDoors()
	{
		m_outroCameraPath.Play();
		for(int i = 0; i < m_doorTiles.Length; i++)
		{
			// Door tiles 0 to 2 are parented to the first temple door and the rest to the second,
			// so they slide with the doors.
			m_doorTiles[i].transform.parent = m_templeDoors[(i < 3) ? 0 : 1].transform;
		}
		m_soundFx.PlaySoundFXOneShot(m_templeDoorsScrapeSFX);
		LeanTween.moveLocalZ(m_templeDoors[0], 5.5f, 3).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocalZ(m_templeDoors[1], -1.7f, 3).setEase(LeanTweenType.easeInOutSine);
		// EndGame fires 0.3 s in, while the 3 s door tweens and the parrot flight are still
		// playing.
		LeanTween.delayedCall(0.3f, EndGame);
		LeanTween.delayedCall(0.1f, FlyOutMatea);
	}
	
	void FlyOutMatea()
	{
		m_soundFx.PlaySoundFXOneShot(m_parrotSquakSFX);
		LeanTween.moveLocal(m_parrotMatea, new Vector3(-0.879f, 3.096f, 1.585f), 0.7f);
		LeanTween.rotateLocal(m_parrotMatea, new Vector3(14, 318.5f, 2.8f), 0.4f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine);
		m_parrotMatea.GetComponentInChildren<Animator>().SetTrigger("ExitTemple");
	}
	
	protected void EndGame()
	{
		// Disconnects the inactivity handler and halts any running hint chain before completing.
		_inactivitySignal.dispose();
		_chain.stopAll();
		
		if(_rewardEarned)
		{
			GlobalSettings.rewardEarnedState[RescueRewards.DanceMaster] = true;
		}
		
		Complete();
	}
	
	protected void HandleInactivity(bool firstTime)
	{
		// The timer is paused while the prompt plays, and restarted only after both the voice line
		// and the highlight call have finished.
		_inactiveSignaler.Running = false;
		_disposer.add(_chain.run(
			new Sequence(
				new Parallel(
					new PlaySound(m_soundFx.GetClip(_inactiveVO)),
					new CallFunction(()=>{
						GetComponent<TempleTroubleTutorial2>().HighlightTile(GetUntappedCorrectTile());
					})),
				new CallFunction(()=>{
					_inactiveSignaler.Running = true;
				}))));
	}
}
