/*
 * Plays two voice clips in turn, and during the second a hand presses and sweeps through three
 * curved moves. Play records the hand's start and runs the voice sequence. The gesture runs as
 * separate runs on the same chain, each move launching the next. The InactiveSignaler is off while
 * the voice plays and on afterwards. The first play waits for the clips before Complete and
 * ignores Stop; later plays complete at once.
 */
using com.bravavel.ActionChain;
using UnityEngine;
using com.bravavel.util;

public class PrimatePursuitTutorial1 : PlayAndComplete
{
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;

	protected Disposer _disposer;
	protected ActionChain _chain;
	protected InactiveSignaler _inactiveSignaler;

	/// <summary>
	/// World position set in Play and read by ShowHandGraphicSequence. If Play has not run yet, it
	/// still holds Vector3.zero.
	/// </summary>
	private Vector3 _tutorialHandStartPos;

	private string[] _introVO = {
		"Ryder/ryder_101_1",
		"Ryder/ryder_101_2"
	};

	/// <summary>
	/// Multiplies the curve offsets: 0.4 × 670 = 268, 0.2 × 670 = 134 and 0.275 × 670 = 184.25
	/// units of world position.
	/// </summary>
	private float _turnRadiusFactor = 670f;

	private void Awake()
	{
		for (int i = 0; i < _introVO.Length; i++) {
			// Each clip is keyed by its own path, the same string Play later passes to GetClip.
			m_soundFx.LoadAudioClipLocalizable(_introVO[i], _introVO[i], 1f);
		}

		_disposer = gameObject.GetComponent<Disposer>();
		if (!_disposer) {
			_disposer = gameObject.AddComponent<Disposer>();
		}

		_chain = gameObject.GetComponent<ActionChain>();
		if (!_chain) {
			_chain = gameObject.AddComponent<ActionChain>();
		}

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
	}

	public override void Play()
	{
		Debug.Log("TUTORIAL 1 START");
		// Stays false while the clips play; the sequence's last step sets it true again.
		_inactiveSignaler.Running = false;

		var sequence = new Sequence(
			new Delay(0.3f),
			new PlaySound(m_soundFx.GetClip(_introVO[0])),
			new Parallel(
				new PlaySound(m_soundFx.GetClip(_introVO[1])),
				new Sequence(
					new CallFunction(()=>{
						// This only starts a separate run and returns, so this branch does not
						// wait for the gesture, and the second clip sets how long the Parallel
						// lasts.
						ShowHandGraphicSequence();
					})
				)
			),
			new CallFunction(()=>{
				_inactiveSignaler.Running = true;
			})
		);

		// Taken after the sequence is built but before it runs, so the gesture started later by
		// that sequence begins here.
		_tutorialHandStartPos = m_tutorialHand.gameObject.transform.position;

		// Only complete the tutorial if it is the first time playing
		if (PrimatePursuitGameController.FirstTimePlayed) {
			sequence.add(new CallFunction(Complete));
		}

		_disposer.add(_chain.run(sequence));

		if (!PrimatePursuitGameController.FirstTimePlayed) {
			Complete();
		}
	}

	public void ShowHandGraphicSequence()
	{
		// Restoring the start lets the gesture repeat from one spot, since the three moves leave
		// the hand 268 units left of where it began.
		m_tutorialHand.gameObject.transform.position = _tutorialHandStartPos;

		_disposer.add(_chain.run(new Sequence(
						new Sequence(
							new CallFunction(()=>m_tutorialHand.Show(false)),
							new Delay(m_tutorialHand.fadeDuration),
							new CallFunction(()=>m_tutorialHand.MouseDown()),
							new Delay(m_tutorialHand.clickDuration),
							new CallFunction(RotateHandFirstHalf)
						)
					)));
	}

	protected void RotateHandFirstHalf()
	{
		// Points come from the hand's current position: start, (-268, -134), (0, -134) and (-268,
		// 0).
		_disposer.add(_chain.run(new Sequence(
						new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y - 0.2f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y - 0.2f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z)},
									1f)
							),
						new CallFunction(RotateHandSecondHalf)
					)));
	}

	protected void RotateHandSecondHalf()
	{
		// From where the first move ended: (+268, +184.25), (0, +184.25) and (+268, 0). This
		// brings x back to the start.
		_disposer.add(_chain.run(new Sequence(
						new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y + 0.275f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y + 0.275f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x + 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y + 0.0f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z)},
									1f)
								),
						new CallFunction(RotateHandThirdHalf)
					)));
	}

	/// <summary>
	/// Ends the hand hint only: this sequence is also game 1's idle hint, so it must not complete
	/// the tutorial (that would start game 1 again).
	/// </summary>
	protected void RotateHandThirdHalf()
	{
		// Repeats the first move's offsets while the hand starts fading 0.25 s in. The
		// fadeDuration wait keeps this run going until the fade ends.
		_disposer.add(_chain.run(new Parallel(
						// Hand returns back to spot
						new PlayLTween(
								LeanTween.move(m_tutorialHand.gameObject, new Vector3[] {
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y - 0.2f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x, m_tutorialHand.gameObject.transform.position.y - 0.2f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.z),
									new Vector3(m_tutorialHand.gameObject.transform.position.x - 0.4f * _turnRadiusFactor, m_tutorialHand.gameObject.transform.position.y, m_tutorialHand.gameObject.transform.position.z)},
									1f)
								),
						new Sequence(
							new Delay(0.25f),
							new CallFunction(m_tutorialHand.Hide),
							new Delay(m_tutorialHand.fadeDuration)
						)
					)));
	}

	public override void Stop(bool triggerComplete = false)
	{
		if (PrimatePursuitGameController.FirstTimePlayed) {
			return;
		}
		_chain.stopAll();
		m_soundFx.StopAll();
		base.Stop(triggerComplete);
		_inactiveSignaler.Running = true;
		// Unlike the demo's own ending, Stop passes true to Hide.
		m_tutorialHand.Hide(true);
	}
}
