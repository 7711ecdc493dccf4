/*
 * Shows a hand tracing a two-part turning drag over a voice clip, and finishes either when the
 * demo ends or as soon as m_dragDistPerc signals Complete. Play and PlayInactive both reset the
 * hand, connect that signal to CompleteEarly, and run a sequence whose last step calls a
 * second-arc method that starts a new run on the same chain. Only the Play path calls Complete at
 * its end. The PlayInactive path plays no sound and leaves completion to the drag. Every run is
 * handed to _disposer.
 */
using com.bravavel.ActionChain;
using UnityEngine;
using com.bravavel.util;

public class PigPenPickleGameTutorial2 : PlayAndComplete
{
	private const string SCREW_2 = "Ryder/ryder_63_2";

	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public SpriteRenderer m_trailCircular;

	protected Disposer _disposer;
	protected ActionChain _chain;
	public DragDistPercentage m_dragDistPerc;

	/// <summary>
	/// Hand's local position taken in Awake. Each Play and PlayInactive puts the hand back here, so
	/// the arcs start from the same spot on every run.
	/// </summary>
	private Vector3 _startHandPos;

	/// <summary>
	/// Scales the arc offsets, which are applied to transform.position: 0.4 × 1/7 ≈ 0.057, 0.2 ×
	/// 1/7 ≈ 0.029 and 0.275 × 1/7 ≈ 0.039 units.
	/// </summary>
	private float TURN_RADIUS_FACTOR = 1f / 7f;

	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_chain = gameObject.AddComponent<ActionChain>();

		m_soundFx.LoadAudioClipLocalizable(SCREW_2, SCREW_2, 1f);

		_startHandPos = m_tutorialHand.transform.localPosition;
	}

	private void SetArrowCircularAlpha(float val)
	{
		m_trailCircular.GetComponent<SpriteRenderer>().color = new Color (1f, 1f, 1f, val);
	}



	public override void Play()
	{
		// Without this reset the hand would creep on replays. The two arcs together move it by
		// about (0, +0.1/7) ≈ (0, +0.014).
		m_tutorialHand.transform.localPosition = _startHandPos;

		// The arc points are computed from the hand's position when this sequence is built, before
		// any delay runs: start, then (-0.057, -0.029), (0, -0.029) and (-0.057, 0) relative to
		// it.
		_disposer.add(_chain.run(new Sequence(
					new CallFunction(()=> {
						// Connected as the first step, so a drag that completes at any point in
						// the demo goes straight to CompleteEarly.
						_disposer.connect(m_dragDistPerc.Complete, CompleteEarly);
					}),
					new Parallel(
						new Sequence(
							new PlaySound(m_soundFx.GetClip(SCREW_2))
						),
						new Sequence(
							new Delay(1f),
							new CallFunction(()=>m_tutorialHand.MouseDown()),
							new Delay(0.125f),
							new CallFunction(()=>m_tutorialHand.Show(false)),
							new Delay(m_tutorialHand.fadeDuration),
							new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y - 0.2f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y - 0.2f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z)},
									1f)
							),
							new CallFunction(SecondMouseMove)
						)
					)
				)));
	}

	/// <summary>
	/// Reads the hand's position only when called, so this arc starts where the first one ended.
	/// Its offsets are (+0.057, +0.039), (0, +0.039) and (+0.057, +0.014). After the arc it
	/// releases, waits, fades the hand out and completes.
	/// </summary>
	protected void SecondMouseMove()
	{
		_disposer.add(_chain.run(new Sequence(
						new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y + 0.275f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y + 0.275f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y + 0.1f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z)},
									1f)
								),
						new Delay(.5f),
						new CallFunction(()=>m_tutorialHand.MouseUp()),
						new Delay(1f),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(()=>m_tutorialHand.Hide(false)),
						new Delay(m_tutorialHand.fadeDuration),
						new CallFunction(Complete)
						)));
	}

	/// <summary>
	/// Moves the stored start down 0.25 local units. The shift adds up over calls and takes effect
	/// on the next Play or PlayInactive: two calls from y = 1 give y = 0.5.
	/// </summary>
	public void AddHandOffset()
	{
		_startHandPos = new Vector3(_startHandPos.x, _startHandPos.y - 0.25f, _startHandPos.z);
	}

	/// <summary>
	/// Waits 1 s, then presses and fades the hand in together, traces the same first arc and hands
	/// off to SecondMouseMoveInactive.
	/// </summary>
	public void PlayInactive()
	{
		m_tutorialHand.transform.localPosition = _startHandPos;

		_disposer.add(_chain.run(new Sequence(
						new CallFunction(() => {
							_disposer.connect(m_dragDistPerc.Complete, CompleteEarly);
						}),
						new Delay(1f),
						new Parallel(
							new CallFunction(()=>m_tutorialHand.MouseDown()),
							new Sequence(
								new Delay(0.125f),
								new CallFunction(()=>m_tutorialHand.Show(false)),
								new Delay(m_tutorialHand.fadeDuration),
								new PlayLTween(
									LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
										new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
										new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y - 0.2f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
										new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y - 0.2f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
										new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z)},
										1f)
								),
								new CallFunction(SecondMouseMoveInactive)
							)
						)
					)));
	}

	/// <summary>
	/// Same second arc and release as SecondMouseMove, but it ends on Hide with its default
	/// argument and never calls Complete.
	/// </summary>
	protected void SecondMouseMoveInactive()
	{
		_disposer.add(_chain.run(new Sequence(
						new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y + 0.275f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y + 0.275f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.y + 0.1f * TURN_RADIUS_FACTOR, m_tutorialHand.gameObject.transform.position.z)},
									1f)
								),
						new Delay(.5f),
						new CallFunction(()=>m_tutorialHand.MouseUp()),
						new Delay(1f),
						new Delay(m_tutorialHand.clickDuration),
						new CallFunction(m_tutorialHand.Hide)
					)));
	}

	/// <summary>
	/// Reached through the drag signal at any step of either demo. It stops the chain's runs, hides
	/// the hand and completes.
	/// </summary>
	private void CompleteEarly()
	{
		_chain.stopAll();
		m_tutorialHand.Hide(false);

		Complete();
	}
}
