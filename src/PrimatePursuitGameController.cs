/*
 * Steps the scene through tutorial 1, game 1, tutorial 2 and game 2, each started by the previous
 * one's CompletedSignal, then loads the results scene after a short delay. Setting m_skipMechanic1
 * starts at tutorial 2, which performs the same geometry swap as the normal path.
 */
using UnityEngine;
using System.Collections;
using com.bravavel.ActionChain;

public class PrimatePursuitGameController : MonoBehaviour
{
	public bool m_skipMechanic1;

	public PlayAndComplete m_tutorial1;
	public PlayAndComplete m_tutorial2;

	public PrimatePursuitGame1 m_game1;
	public PrimatePursuitGame2 m_game2;

	public GameObject m_game1Geo;
	public GameObject m_game2Geo;

	public static bool FirstTimePlayed = false;

	protected com.bravavel.util.Disposer _disposer;
	protected ActionChain	_chain;

	void Awake()
	{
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

		// Game 1 geometry is shown from Awake, so a skipped start still ends with the right set
		// once PlayTutorial2 swaps them.
		m_game1Geo.SetActive( true );
		m_game2Geo.SetActive( false );

		// The end-of-tutorial hooks are connected on the signal itself with once(), not through
		// _disposer.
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

		if(m_skipMechanic1)
		{
			PlayTutorial2();
		}
		else
		{
			m_tutorial1.Play();
		}
	}

	protected void PlayGame1()
	{
		m_game1.Play();
	}

	protected void PlayTutorial2()
	{
		m_game1Geo.SetActive( false );
		m_game2Geo.SetActive( true );

		m_tutorial2.Play();
	}

	protected void PlayGame2()
	{
		m_game2.Play();
	}

	protected void Outro()
	{
		// The 0.2 second Delay runs before LoadScene in the same Sequence, and the running chain
		// is handed to _disposer.
		_disposer.add( _chain.run( new Sequence (
				new Delay( 0.2f ),
				new CallFunction(()=>{ LoadingScene.LoadScene( "ResultsScene", false ); }))));
	}
}
