/*
 * Runs one flick attempt of the sled. OnEnable arms the handlers, a flick hands over to the
 * velocity watcher, and once the sled drops under that velocity the attempt succeeds only if it
 * passed the far-enough trigger. A success emits flickCompleteSignal and disables this component,
 * so a later enable starts a new attempt. A failure plays a voice line, snaps the sled back and
 * re-arms when the snap-back completes.
 */
using UnityEngine;
using com.bravavel.util;

public class OhDeerFlickController : MonoBehaviour 
{
	private const string NOT_FAR_ENOUGH = "Everest/everest_44_9";
	
	public Signal flickCompleteSignal = new Signal();
	
	public SoundFXPlayer m_soundFXPlayer;
	
	public SignalWhenUnderVelocity m_sledVelocitySignal;
	public Flickable m_flickable;
	public SnapBackToStart m_snapBackToStart;
	public Rigidbody m_rigidbody;
	
	public OnTriggerEnterEmitSignal m_flickedFarEnoughSignal;
	public SelectAndDrag m_selectAndDrag;
	
	/// <summary>
	/// Reset at every arming, so each attempt must reach the trigger on its own.
	/// </summary>
	private bool m_flickedFarEnough;
	
	private Disposer _disposer;
	
	void Awake()
	{
		_disposer = this.gameObject.AddComponent<Disposer>();
		
		m_soundFXPlayer.LoadAudioClipLocalizable(NOT_FAR_ENOUGH, NOT_FAR_ENOUGH);
	}//..	END Awake
	
	void OnEnable()
	{
		AllowFlicking();
	}//..	END OnEnable
	
	private void AllowFlicking()
	{
		m_flickedFarEnough = false;
		m_flickable.enabled = true;
		
		if(m_selectAndDrag != null)
		{
			m_selectAndDrag.enabled = true;
		}
		
		_disposer.add(
			m_flickable.FlickedSignal.connect(BuoyFlicked).once()
		);
		
		_disposer.add(
			m_sledVelocitySignal.UnderVelocitySignal.connect(FlickComplete).once()
		);
		
		_disposer.add(
			m_flickedFarEnoughSignal.OnTriggerSignal.connect(FlickedFarEnough).once()
		);
	}//..	END AllowFlicking
	
	private void BuoyFlicked()
	{
		// Speed watching starts only after the flick, and further flicking and dragging are
		// blocked until the attempt ends.
		m_sledVelocitySignal.enabled = true;
		m_flickable.enabled = false;
		
		if(m_selectAndDrag != null)
		{
			m_selectAndDrag.enabled = false;
		}
	}//..	END BuoyFlicked
	
	private void FlickedFarEnough(Collider col)
	{
		m_flickedFarEnough = true;
	}//..	END FlickedFarEnoughc
	
	private void FlickComplete()
	{
		m_sledVelocitySignal.enabled = false;
		
		if(m_flickedFarEnough)
		{
			flickCompleteSignal.emit();
			this.enabled = false;
		}
		else
		{
			m_soundFXPlayer.PlaySoundFX(NOT_FAR_ENOUGH);
			_disposer.add(m_snapBackToStart.snapBackCompleteSignal.connect(AllowFlicking).once());
			ResetSled();
		}
	}//..	FlickComplete
	
	public void ResetSled()
	{
		// Made kinematic before snapping back so physics forces do not move it during the return.
		m_rigidbody.isKinematic = true;
		m_snapBackToStart.SnapBack();
	}//..	END ResetSled
}//..END OhDeerFlickController
