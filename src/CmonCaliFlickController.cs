/*
 * Runs a repeatable flick round for a buoy. Enabling the component arms flicking, and a flick
 * hands control to a velocity watcher. When the buoy slows, the outcome depends on whether it
 * passed a trigger on the way. A pass plays the success clip, emits flickCompleteSignal and
 * disables the component. A miss plays the other clip, snaps the buoy back and rearms flicking
 * once the snap-back finishes. m_flickedFarEnough is the only state carried between the callbacks,
 * and it is cleared at the start of each round.
 */
using UnityEngine;
using com.bravavel.util;

public class CmonCaliFlickController : MonoBehaviour
{

	public SoundFXPlayer m_soundFXPlayer;
	public AudioClip m_buoyFlickSFX;
	public AudioClip m_buoyImpactSFX;
	public SignalWhenUnderVelocity m_buoyVelocitySignal;
	public GameObject m_buoy;
	public OnTriggerEnterEmitSignal m_flickedFarEnoughSignal;
	public SelectAndDrag m_selectAndDrag;
	public SoundFXPlayer m_soundFX;
	public string m_farEnoughClip = "Zuma/zuma_57_2";
	public string m_notFarEnoughClip = "Ryder/ryder_56_3";

	public Signal flickCompleteSignal = new Signal();

	private bool m_flickedFarEnough;

	private Disposer _disposer;

	private void Awake()
	{
		// The Disposer holds every signal connection made here.
		_disposer = gameObject.AddComponent<Disposer>();

		// Each clip string is passed as both arguments, and PlaySoundFX later plays it by that
		// same string.
		m_soundFX.LoadAudioClipLocalizable(m_farEnoughClip, m_farEnoughClip);
		m_soundFX.LoadAudioClipLocalizable(m_notFarEnoughClip, m_notFarEnoughClip);
	}

	private void OnEnable()
	{
		AllowFlicking();
	}

	private void AllowFlicking()
	{
		m_flickedFarEnough = false;

		m_buoy.GetComponent<Flickable>().enabled = true;

		if(m_selectAndDrag != null)
		{
			m_selectAndDrag.enabled = true;
		}

		// Every connection is one-shot, so each round, including each one after a snap-back, wires
		// its own fresh set.
		_disposer.add(m_buoy.GetComponent<Flickable>().FlickedSignal.connect(BuoyFlicked).once());
		_disposer.add(m_buoyVelocitySignal.UnderVelocitySignal.connect(FlickComplete).once());
		_disposer.add(m_flickedFarEnoughSignal.OnTriggerSignal.connect(FlickedFarEnough).once());
	}

	private void BuoyFlicked()
	{
		m_soundFXPlayer.PlaySoundFXOneShot(m_buoyFlickSFX, 1);

		// The velocity watcher is switched on only after the flick and off again in FlickComplete,
		// which ties it to the buoy's flight.
		m_buoyVelocitySignal.enabled = true;

		m_buoy.GetComponent<Flickable>().enabled = false;

		if(m_selectAndDrag != null)
		{
			m_selectAndDrag.enabled = false;
		}
	}

	private void FlickedFarEnough(Collider col)
	{
		m_flickedFarEnough = true;
	}

	private void FlickComplete()
	{
		m_soundFXPlayer.PlaySoundFXOneShot(m_buoyImpactSFX, 1);

		m_buoyVelocitySignal.enabled = false;

		if(m_flickedFarEnough)
		{
			m_soundFX.PlaySoundFX(m_farEnoughClip);
			flickCompleteSignal.emit();
			enabled = false;
		}
		else
		{
			m_soundFX.PlaySoundFX(m_notFarEnoughClip);
			ResetBuoy();
			// Flicking is rearmed only when snapBackCompleteSignal fires, not straight after the
			// miss.
			_disposer.add(m_buoy.GetComponent<SnapBackToStart>().snapBackCompleteSignal.connect(AllowFlicking).once());
		}
	}

	public void ResetBuoy()
	{
		// Making the body kinematic stops physics from moving the buoy while it snaps back.
		m_buoy.GetComponent<Rigidbody>().isKinematic = true;
		m_buoy.GetComponent<SnapBackToStart>().SnapBack();
	}

}
