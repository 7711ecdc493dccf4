/*
 * Runs a two-part scene. Game 1 ends once the PlayAndComplete items in m_game1Complete have
 * signalled completion as many times as there are items. Objects are then swapped and a transition
 * plays, after which tutorial 2 and game 2 start together. A successful line draw in game 2 leads
 * to the outro and then the results scene. Idle hints are chosen by the _inGame2 flag, and each
 * finished hint sets the inactivity signaler running again.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.ActionChain;

public class SleepyBeesGameController : MonoBehaviour
{
    private const string END_GAME = "Skye/skye_25_4";
	
	/// <summary>
	/// Counts completion signals rather than distinct items, so one item completing twice counts
	/// twice.
	/// </summary>
	private int							_completeCount = 0;
	public SelectAndDrag				m_game1InputController;
	public PlayAndComplete[]			m_game1Complete;
	public GameObject[]					m_disableAfterGame1;
	public GameObject[]					m_enableAfterGame1;

	public SelectAndDrag				m_game2InputController;
	public RaycastLineDraw				m_game2Complete;
	private bool						_inGame2;//lets us know when we turn into game 2.

	public PlayAndComplete				m_transition;
	public PlayAndComplete				m_tutorial1;
	public SleepyBeesGameTutorial2		m_tutorial2;
	public PlayAndComplete				m_outro;
	public SoundFXPlayer				m_soundFx;
	private com.bravavel.util.Disposer	_disposer;
	private com.bravavel.ActionChain.ActionChain	_chain;


	public PlayAndComplete				m_inactiveTutorial1;
	public PlayAndComplete				m_inactiveTutorial2;

	public InactiveSignaler		m_inactivitySignaler;

	void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(END_GAME,END_GAME,1F);
		
		_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();

		// listen for inactivity
		
		_disposer.connect( m_inactivitySignaler.InactiveSignal, HandleInactivity );
		
		_disposer.connect(m_inactiveTutorial1.CompletedSignal, InactiveCompleted );
		_disposer.connect(m_inactiveTutorial2.CompletedSignal, InactiveCompleted );
	}

	IEnumerator Start()
	{
		yield return null; // waiting for the LevelManager to run()...

		m_game1InputController.enabled = true;
		m_game2InputController.enabled = false;

		PlayTutorial1();
	}

	private void PlayTutorial1()
	{
		m_tutorial1.Play();
		// Game 1 begins together with tutorial 1 rather than after it; input was already enabled
		// in Start.
		BeginGame1();
	}
	
	private void BeginGame1()
	{
		foreach(PlayAndComplete complete in m_game1Complete)
		{
			_disposer.connect( complete.CompletedSignal, IncremementGame1 );	
		}
		
	}

	private void IncremementGame1()
	{
		_completeCount++;
	
		// With three items, the transition runs on the third signal. A fourth signal does not
		// repeat it, because the test is equality.
		if(_completeCount == m_game1Complete.Length)
		{
			TransitionToGame2();
		}
	}
	
	private void TransitionToGame2()
	{
		// Idle hints are paused for the transition, and _inGame2 makes any later hint use the game
		// 2 one.
		m_inactivitySignaler.Running = false;

		_inGame2 = true;

		m_game1InputController.enabled = false;

		foreach(GameObject go in m_disableAfterGame1)
		{
			go.SetActive(false);
		}
		foreach(GameObject go in m_enableAfterGame1)
		{
			go.SetActive(true);
		}

		// Tutorial 2 and game 2 wait for the transition's completion.
		_disposer.connect(m_transition.CompletedSignal,PlayTutorial2);
		m_transition.Play();
	}
	
	private void PlayTutorial2()
	{
		m_game2InputController.enabled = true;

		BeginGame2();
		m_tutorial2.Play();
	}
	
	private void BeginGame2()
	{
		_disposer.connect(m_game2Complete.lineDrawSuccessSignal,PlayOutro);
	}

	private void PlayOutro()
	{
		// The arrow is hidden half a second later through the chain, while the sound, input change
		// and outro below happen at once.
		_disposer.add( _chain.run( new com.bravavel.ActionChain.Sequence (
			new com.bravavel.ActionChain.Delay(0.5f),
			new com.bravavel.ActionChain.CallFunction( m_tutorial2.HideArrow ))));
		m_inactivitySignaler.Running = false;

		m_soundFx.PlaySoundFX( END_GAME, false, 1f, true);

		m_game2InputController.enabled = false;
		
		// The results scene loads only when the outro completes.
		_disposer.add( m_outro.CompletedSignal.connect(GameCompleted,false).once() );
		m_outro.Play();
	}

	private void GameCompleted()
	{
		LoadingScene.LoadScene( "ResultsScene", false );
	}

	private void HandleInactivity(bool firstTime)
	{
		if( !_inGame2 )
		{
			m_inactiveTutorial1.Play();
		}
		else
		{
			m_inactiveTutorial2.Play();
		}
	}
	
	private void InactiveCompleted()
	{
		m_inactivitySignaler.Running = true;
	}
}
