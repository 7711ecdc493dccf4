/*
 * Runs the scene as a loop of tutorial 1, game 1, tutorial 2 and game 2, each step started by the
 * previous one's CompletedSignal as wired in Awake. After game 2, the foundChickaletta flag from
 * game 1 picks between loading the results scene and starting over from tutorial 1.
 */
using UnityEngine;
using System.Collections;

public class PopcornChickenGameController : MonoBehaviour
{
	public PlayAndComplete m_tutorial1;
	public PlayAndComplete m_tutorial2;

	public PopcornChickenGame1 m_game1;
	public PopcornChickenGame2 m_game2;

	public GameObject m_game1Container;
	public GameObject m_game2Container;

	public GameObject m_goggles;

	public static bool FirstTimePlayed = false;

	protected com.bravavel.util.Disposer _disposer;

	void Awake()
	{
		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if( !_disposer )
		{
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}

		// These connections are made once in Awake and nothing here undoes them, so a second pass
		// round the loop reuses the same wiring.
		_disposer.connect( m_tutorial1.CompletedSignal, PlayGame1 );

		_disposer.connect( m_game1.CompletedSignal, PlayTutorial2 );
		_disposer.connect( m_tutorial2.CompletedSignal, PlayGame2 );
		_disposer.connect( m_game2.CompletedSignal, Game2Completed );

		_disposer.connect(m_game1.EndTutorialSignal, () =>
		                  {
			m_tutorial1.Stop(false);
		                  });

		_disposer.connect(m_game2.EndTutorialSignal, () =>
		                  {
			m_tutorial2.Stop(false);
		                  });
	}

	IEnumerator Start()
	{
		yield return null;

		PlayTutorial1();
	}

	protected void PlayTutorial1()
	{
		m_game1Container.SetActive( true );
		m_game2Container.SetActive( false );

		m_goggles.SetActive( true );

		m_tutorial1.Play();
	}

	protected void PlayGame1()
	{
		m_game1.Play();
	}

	protected void PlayTutorial2()
	{
		// Game 2 shows the chickaletta only when game 1 found it, which carries that result across
		// the container swap.
		m_game2.SetChickalettaVisible(m_game1.foundChickaletta);

		m_game1Container.SetActive( false );
		m_game2Container.SetActive( true );

		m_goggles.SetActive( false );

		m_tutorial2.Play();
	}

	protected void PlayGame2()
	{
		m_game2.Play();
	}

	protected void Game2Completed()
	{
		if(m_game1.foundChickaletta)
		{
			Outro();
		}
		else
		{
			// Without a find in game 1, play goes back to tutorial 1, which turns the game 1
			// container and goggles on again and hides game 2.
			PlayTutorial1();
		}
	}

	protected void Outro()
	{
		LoadingScene.LoadScene( "ResultsScene", false );
	}
}
