/*
 * Runs tutorial 1, game 1, tutorial 2 and game 2 in order from each step's CompletedSignal, then
 * plays a dance outro before loading the results scene. The outro has two dialogue lines over
 * one-shot music. The dialogue clips are loaded by key in Awake so that Outro can fetch them with
 * GetClip.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.ActionChain;

public class TempleTroubleGameController : MonoBehaviour
{
	/// <summary>
	/// Index 0 is the first outro line and index 1 the second, and Awake loads each one under its
	/// own path as the key.
	/// </summary>
	private string[] _endGameVO = { "Rubble/rubble_108_25", "Rubble/rubble_108_26" };

	public AudioClip m_pupPupBoogieMusic;
	public SoundFXPlayer m_soundFx;
	public Animator m_rubbleAnimator;
	public GameObject m_dozer;

	public PlayAndComplete 	m_tutorial1;
	public PlayAndComplete 	m_tutorial2;

	public TempleTroubleGame1 	m_game1;
	public TempleTroubleGame2 	m_game2;

	public static bool FirstTimePlayed = false;

	protected com.bravavel.util.Disposer _disposer;
	protected ActionChain	_chain;

	void Awake()
	{
		for(int i=0; i<_endGameVO.Length; i++)
		{
			m_soundFx.LoadAudioClipLocalizable(_endGameVO[i], _endGameVO[i], 1f);
		}

		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if( !_disposer )
		{
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}

		_chain = gameObject.GetComponent<ActionChain>();
		if( !_chain )
		{
			_chain = gameObject.AddComponent<ActionChain>();
		}

		_disposer.connect( m_tutorial1.CompletedSignal, PlayGame1 );

		_disposer.connect( m_game1.CompletedSignal, PlayTutorial2 );
		_disposer.connect( m_tutorial2.CompletedSignal, PlayGame2 );
		_disposer.connect( m_game2.CompletedSignal, Outro );

		m_game1.EndTutorialSignal.connect( ()=>
		                                  {
			m_tutorial1.Stop(false);
		                                  }, false ).once();

		m_game2.EndTutorialSignal.connect( ()=>
		                                  {
			m_tutorial2.Stop(false);
		                                  }, false ).once();
	}

	IEnumerator Start()
	{
		yield return null;

		m_tutorial1.Play();
	}

	protected void PlayGame1()
	{
		m_game1.Play();
	}

	protected void PlayTutorial2()
	{
		// The tiles are highlighted before tutorial 2 starts, so they show while it plays.
		m_game2.HighlightTiles();

		m_tutorial2.Play();
	}

	protected void PlayGame2()
	{
		m_game2.Play();
	}

	protected void Outro()
	{
		// play boogie woogie music
		AudioSource boogieMusicAudioSource = m_soundFx.PlaySoundFXOneShot(m_pupPupBoogieMusic, 0.8F);
		
		// stop the background music
		if(BGMusicManagerController.Instance != null)
		{
			// The background track stops only when a manager instance exists; the boogie music
			// plays either way.
			BGMusicManagerController.Instance.StopTrack();
		}
		
		// trigger the dance animation
		m_rubbleAnimator.SetTrigger("Dance");
		
		// do the dialog
		_disposer.add( _chain.run( new Sequence (
			new PlaySound( m_soundFx.GetClip(_endGameVO[0]), 1f, false),
			new Delay( 1f ),
			
			// turn down the boogie music
			new CallFunction(()=>
			                 {
				// After the first line plus a one second pause, the music drops to half volume
				// under the second line.
				boogieMusicAudioSource.volume = 0.5f;
			                 }),
			
			new PlaySound (m_soundFx.GetClip(_endGameVO[1]), 1f, false),
			new Delay(0.5f),
			
			// fade out the boogie music
			new CallFunction(()=>
			                 {
				AudioFader fader = m_soundFx.GetComponent<AudioFader>();
				// The fade is started as a coroutine on the AudioFader beside the sound player and
				// runs alongside the chain's final 1.5 second delay before the scene load.
				fader.StartCoroutine(fader.FadeAudio(boogieMusicAudioSource, 1, AudioFader.FadeType.Out));
			                 }),
			
			// end the level
			new Delay( 1.5f ),
			new CallFunction(()=>{ LoadingScene.LoadScene( "ResultsScene", false ); }))));
	}
}
