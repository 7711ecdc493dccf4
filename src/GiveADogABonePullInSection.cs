/*
 * Moves a bone toward a destination in equal steps, one per tap from a tap tracker, and emits
 * PullInCompleteSignal after a final tween covers the rest of the way. Enabling the component
 * resets the tap count, recomputes the steps from the bone's current position and activates the
 * tracker. Disabling it hides the tracker and drops the tap connection. The component disables
 * itself on completion.
 */
using UnityEngine;
using com.bravavel.util;

public class GiveADogABonePullInSection : MonoBehaviour
{

	public Signal PullInCompleteSignal = new Signal();
	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_bonePullInSFX;
	public GameObject m_bone;
	public GameObject m_boneDestination;
	public RapidTapTracker m_tapTracker;

	public int m_tapsRequiredToPullInBone = 20;
	public float m_stepAniDuration = 0.1f;

	private Vector3 _boneStepSize;
	private Vector3[] _boneStepPositions;
	private int _numTapsRemaining;
	private Disposer _disposer;
	private SignalConnection _pullInStepSignalConnection;

	void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
	}

	void OnEnable()
	{
		_numTapsRemaining = m_tapsRequiredToPullInBone;

		SetupPullInStepPositions();

		m_tapTracker.gameObject.SetActive(true);
		_pullInStepSignalConnection = m_tapTracker.tappedSignal.connect(PullInStep, false);
	}

	private void SetupPullInStepPositions()
	{
		Vector3 boneStartPosition = m_bone.transform.position;
		Vector3 boneEndPosition = m_boneDestination.transform.position;

		// With 20 taps, each step is one twentieth of the start-to-destination offset. Position i
		// is the start minus i steps, so position 0 is the start itself and the last position is
		// one step short of the destination.
		_boneStepSize = (boneStartPosition - boneEndPosition) / m_tapsRequiredToPullInBone;
		_boneStepPositions = new Vector3[m_tapsRequiredToPullInBone];

		for(int i = 0; i < m_tapsRequiredToPullInBone; i++)
		{
			_boneStepPositions[i] = boneStartPosition - (_boneStepSize * i);
		}
	}

	void OnDisable()
	{
		m_tapTracker.gameObject.SetActive(false);
		_pullInStepSignalConnection.dispose();
	}

	public void PullInStep()
	{
		// Taps move the bone to positions 0 to n-1 in turn; only the tap after those n, when the
		// count is zero, finishes the pull-in.
		if(_numTapsRemaining == 0)
		{
			BonePullInComplete();
		}
		else
		{
			m_soundFXPlayer.PlaySoundFXOneShot(m_bonePullInSFX, 0.5f);

			// Cancelling first lets a quick tap replace an unfinished step tween instead of
			// running alongside it.
			LeanTween.cancel(m_bone);
			LeanTween.move(m_bone, _boneStepPositions[m_tapsRequiredToPullInBone - _numTapsRemaining], m_stepAniDuration);

			_numTapsRemaining--;
		}
	}

	private void BonePullInComplete()
	{
		LeanTween.cancel(m_bone);
		// The signal fires only when this final tween ends.
		LeanTween.move(m_bone, m_boneDestination.transform.position, m_stepAniDuration).setOnComplete(PullInCompleteSignal.emit);

		// Disabling runs OnDisable, which deactivates the tracker and disposes the tap connection,
		// so later taps are ignored.
		enabled = false;
	}

}
