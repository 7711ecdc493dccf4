/*
 * Steps the scene through tutorial 1, game 1, tutorial 2 and game 2, each started by the previous
 * one's CompletedSignal, and loads the results scene when game 2 completes. Setting
 * m_skipMechanic1 calls game 1's EndGame instead of playing tutorial 1.
 */
using UnityEngine;
using System.Collections;

public class StrandedDolphinGameController : MonoBehaviour
{
	public bool m_skipMechanic1;

	public PlayAndComplete m_tutorial1;
	public PlayAndComplete m_tutorial2;

	public StrandedDolphinGame1 m_game1;
	public StrandedDolphinGame2 m_game2;

	public GameObject m_game1Objects;
	public GameObject m_game2Objects;

	public GameObject m_shovel;

	public static bool FirstTimePlayed = false;

	protected com.bravavel.util.Disposer _disposer;

	void Awake()
	{
		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if( !_disposer )
		{
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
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

		if(m_skipMechanic1)
		{
			m_game1.EndGame();
		}
		else
		{
			PlayTutorial1();
		}
	}

	protected void PlayTutorial1()
	{
		m_game1Objects.SetActive( true );
		// This method only enables the game 1 objects. The game 2 set must already be inactive in
		// the scene, and this check only logs an error instead of hiding it.
		if(m_game2Objects.activeSelf)
		{
			Debug.LogError("You must disable 'Game2' in the Scene before playing from Game1.");
		}

		m_tutorial1.Play();
	}

	protected void PlayGame1()
	{
		m_game1.Play();
	}

	protected void PlayTutorial2()
	{
		// The two object sets are swapped here, and nothing later in this class turns the game 1
		// set back on.
		m_game1Objects.SetActive( false );
		m_game2Objects.SetActive( true );

		m_tutorial2.Play();
	}

	protected void PlayGame2()
	{
		m_game2.Play();
	}

	protected void Outro()
	{
		LoadingScene.LoadScene( "ResultsScene", false );
	}
}
