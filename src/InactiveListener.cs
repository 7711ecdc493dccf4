using UnityEngine;
using com.bravavel.ActionChain;

[RequireComponent(typeof(InactiveSignaler))]
public class InactiveListener : MonoBehaviour
{
	public string[] m_firstInactiveSounds;
	public string[] m_secondInactiveSounds;
	/// <summary>
	/// Plays a random prompt sound when the sibling InactiveSignaler reports inactivity, taking the
	/// first list when the flag is true and the second otherwise. Once that sound finishes, it
	/// restarts the signaler. Awake preloads every clip named in both lists, makes sure a Disposer
	/// exists and connects the signal to PlaySound through it. Without a SoundFXPlayer, the
	/// component removes itself.
	/// </summary>
	public SoundFXPlayer m_soundFx;
	
	protected com.bravavel.util.Disposer _disposer;
	
	protected InactiveSignaler _inactiveSignaler;

	private void Awake()
	{
		// Destroy(this) removes only this component, and the return skips all loading and
		// connecting.
		if(!m_soundFx)
		{
			Destroy(this);
			return;
		}

		// Each clip is loaded under its own path as the key, which PlayRandomFX later uses to pick
		// from the same array.
		for(int i=0; i<m_firstInactiveSounds.Length; ++i)
		{
			m_soundFx.LoadAudioClipLocalizable(m_firstInactiveSounds[i],
			                                   m_firstInactiveSounds[i],
			                                   1.0f);
		}

		for(int i=0; i<m_secondInactiveSounds.Length; ++i)
		{
			m_soundFx.LoadAudioClipLocalizable(m_secondInactiveSounds[i],
			                                   m_secondInactiveSounds[i],
			                                   1.0f);
		}
		
		_disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
		if(!_disposer)
		{
			_disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
		}

		_inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
		// The signal fires with true only for the first inactivity, because InactiveSignaler
		// clears its flag right after that emit.
		_disposer.connect(_inactiveSignaler.InactiveSignal, PlaySound);
	}

	protected void PlaySound(bool firstTime)
	{
		if(firstTime)
		{
			m_soundFx.PlayRandomFX(m_firstInactiveSounds, true, 1.0f, true);
		}
		else
		{
			m_soundFx.PlayRandomFX(m_secondInactiveSounds, true, 1.0f, true);
		}
		
		// The timer starts again when the prompt's sound has finished.
		_disposer.add(m_soundFx.AudioClipCompleteSignal.connect(ResetInactive, false).once());
	}

	protected void ResetInactive()
	{
		// The signaler stopped itself and zeroed its timer when it emitted, so this restarts the
		// count from zero.
		_inactiveSignaler.Running = true;
	}
}
