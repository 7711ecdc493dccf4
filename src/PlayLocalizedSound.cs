/*
 * A PlayAndComplete that plays a localized clip through SoundFXPlayer. It completes either at once
 * or when the player's audio queue finishes or is overridden. Awake loads the clip using m_sound
 * as both key and name.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;

public class PlayLocalizedSound : PlayAndComplete 
{
	public float m_volume = 1f;
	public bool m_override = true;
	public bool m_queue;
	public bool m_completeImmediately = false;
	public string m_sound;//i18n
	public SoundFXPlayer m_soundFX;

	List<SignalConnection> _signalConnections = new List<SignalConnection>();

	void Awake()
	{
		this.m_soundFX.LoadAudioClipLocalizable(m_sound, m_sound, 1f);
	}

	void OnDestroy()
	{
		foreach(SignalConnection con in _signalConnections)
		{
			con.dispose();
		}
	}

	public override void Play()
	{
		// Queueing is requested only when m_override is off and m_queue is on.
		bool played = this.m_soundFX.PlaySoundFX(
			m_sound, 
			(!m_override && m_queue), 
			m_volume,
			m_override);

		// If the sound did not play, or m_completeImmediately is set, Complete runs now. Otherwise
		// both queue signals are watched, and whichever fires first completes and disposes both
		// connections.
		if (played == true && m_completeImmediately == false)
		{
			_signalConnections.Add(this.m_soundFX.AudioQueueCompleteSignal.connect(Complete, false));
			_signalConnections.Add(this.m_soundFX.AudioQueueOverridenSignal.connect(Complete, false));
		}
		else
		{
			Complete();
		}
	}

	protected override void Complete()
	{
		foreach(SignalConnection con in _signalConnections)
		{
			con.dispose();
		}

		base.Complete();
	}
}
