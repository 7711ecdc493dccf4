using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

/// <summary>
/// Reload hint: the hand presses on the scribble area and rubs back and forth over it. The
/// controller speaks the lines, so this plays no voice, and it does not wait for CompletedSignal.
/// </summary>
public class UpPupAndAwayGameTutorial1 : PlayAndComplete
{
	/// <summary>
	/// How far, in viewport units, each rub moves from the centre of the scribble area.
	/// </summary>
	private const float RUB_X = 0.06f;
	private const float RUB_Y = 0.04f;
	private const float RUB_DURATION = 0.2f;
	private const int RUB_COUNT = 3;

	public TutorialHand m_tutorialHand;
	public GameObject m_scribbleTarget;

	protected Disposer _disposer;
	protected ActionChain _chain;

	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
	}

	public override void Play()
	{
		Sequence chain = ShowScribble();
		chain.add(new CallFunction(Complete));
		_disposer.add(_chain.run(chain));
	}

	/// <summary>
	/// Idle reminder: the same motion without Complete.
	/// </summary>
	public void PlayInactive()
	{
		_disposer.add(_chain.run(ShowScribble()));
	}

	/// <summary>
	/// Places the hand on the scribble area and builds the rub; new MoveRects each time, since a
	/// MoveRect reads its start only once.
	/// </summary>
	private Sequence ShowScribble()
	{
		GameObject hand = m_tutorialHand.gameObject;
		Vector2 centre = SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_scribbleTarget);

		Sequence chain = new Sequence(
			new CallFunction(m_tutorialHand.Show),
			new Delay(m_tutorialHand.fadeDuration),
			new CallFunction(m_tutorialHand.MouseDown),
			new Delay(m_tutorialHand.clickDuration)
		);

		for (int i = 0; i < RUB_COUNT; ++i)
		{
			chain.add(new MoveRect(hand, centre.x - RUB_X, centre.y + RUB_Y, RUB_DURATION));
			chain.add(new MoveRect(hand, centre.x + RUB_X, centre.y - RUB_Y, RUB_DURATION));
		}

		chain.add(new MoveRect(hand, centre.x, centre.y, RUB_DURATION));
		chain.add(new CallFunction(m_tutorialHand.MouseUp));
		chain.add(new Delay(m_tutorialHand.clickDuration));
		chain.add(new CallFunction(m_tutorialHand.Hide));
		chain.add(new Delay(m_tutorialHand.fadeDuration));

		return chain;
	}
}
