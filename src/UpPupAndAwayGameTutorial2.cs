using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

/// <summary>
/// Shooting hint: the hand taps the tap area once. The controller speaks the lines, so this plays
/// no voice, and it does not wait for CompletedSignal.
/// </summary>
public class UpPupAndAwayGameTutorial2 : PlayAndComplete
{
	public TutorialHand m_tutorialHand;
	public GameObject m_tapTarget;

	protected Disposer _disposer;
	protected ActionChain _chain;

	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();
	}

	public override void Play()
	{
		Sequence chain = ShowTap();
		chain.add(new CallFunction(Complete));
		_disposer.add(_chain.run(chain));
	}

	/// <summary>
	/// Idle reminder: the same tap without Complete.
	/// </summary>
	public void PlayInactive()
	{
		_disposer.add(_chain.run(ShowTap()));
	}

	private Sequence ShowTap()
	{
		SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_tapTarget);

		return new Sequence(
			new CallFunction(m_tutorialHand.Show),
			new Delay(m_tutorialHand.fadeDuration),
			new CallFunction(m_tutorialHand.MouseDown),
			new Delay(m_tutorialHand.clickDuration),
			new CallFunction(m_tutorialHand.MouseUp),
			new Delay(m_tutorialHand.clickDuration),
			new CallFunction(m_tutorialHand.Hide),
			new Delay(m_tutorialHand.fadeDuration)
		);
	}
}
