/*
 * As a PlayAndComplete step, plays one preloaded narration clip and completes once it finishes.
 * Awake loads the clip and makes sure Disposer and ActionChain exist. Play runs a sequence of the
 * sound followed by Complete. Stop halts the chain and the audio before the base stop.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class MapTutorialExpeditionQuit : PlayAndComplete
{
	/// <summary>
	/// Used as both the load path and the lookup key for GetClip.
	/// </summary>
	private const string INTRO1 = "Ryder/ryder_10_16";

	public SoundFXPlayer m_soundFx;
	protected Disposer _disposer;
	protected com.bravavel.ActionChain.ActionChain _chain;

	private void Awake()
	{
		m_soundFx.LoadAudioClipLocalizable(INTRO1,
		                                   INTRO1,
		                                   1.0f);
		_disposer = gameObject.GetComponent<Disposer>();
		if(!_disposer)
		{
			_disposer = gameObject.AddComponent<Disposer>();
		}

		_chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
		if(!_chain)
		{
			_chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
		}

	}

	public override void Play()
	{
		// Complete runs only after PlaySound finishes, because Sequence runs its steps in order;
		// the run is registered with the disposer.
		_disposer.add(_chain.run(
			new Sequence(
				new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO1), 1.0f, false),
				new CallFunction(Complete)
				)
			)
		);
	}

	public override void Stop (bool triggerComplete)
	{
		// Stopping the chain first means the sequence's pending Complete step does not run;
		// completion is then left to base.Stop and triggerComplete.
		_chain.stopAll();
		m_soundFx.m_audioSource.Stop();
		base.Stop (triggerComplete);
	}
}
