/*
 * Runs two pull-in sections in order. The lower section runs first with the bone hidden. When it
 * completes, the component swaps to the raise section, shows the bone, and plays the claw and a
 * voice clip. When the raise section completes, it is disabled and PullInCompleteSignal is
 * emitted.
 */
using UnityEngine;
using com.bravavel.util;

public class GiveADogABonePullIn : MonoBehaviour
{

	public Signal PullInCompleteSignal = new Signal();
	public GiveADogABonePullInSection m_lower;
	public GiveADogABonePullInSection m_raise;
	public GameObject m_bone;
	public SoundFXPlayer m_soundFX;
	public PlayAndComplete m_claw;

	private Disposer _disposer;

	private const string HALF_WAY = "Rubble/rubble_54_5";

	// Use this for initialization
	void Start ()
	{
		_disposer = gameObject.AddComponent<Disposer>();

		m_soundFX.LoadAudioClipLocalizable(HALF_WAY, HALF_WAY);

		// Toggling enabled starts or stops each section's tap handling, because the sections arm
		// themselves in OnEnable.
		m_lower.enabled = true;
		m_raise.enabled = false;
		m_bone.SetActive(false);
		
		_disposer.connect(m_lower.PullInCompleteSignal, LowerComplete);
	}

	private void LowerComplete()
	{
		m_lower.enabled = false;
		m_raise.enabled = true;
		m_bone.SetActive(true);
		m_claw.Play();
		m_soundFX.PlaySoundFX(HALF_WAY);
		
		// The raise connection is made only after lowering ends, which keeps the two completions
		// in order.
		_disposer.connect(m_raise.PullInCompleteSignal, RaiseComplete);
	}

	private void RaiseComplete()
	{
		m_raise.enabled = false;
		PullInCompleteSignal.emit();
	}

}
