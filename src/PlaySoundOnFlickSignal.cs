/*
 * On any watched flick, sets a bool on every listed animator and plays one preloaded sound. The
 * sound is either the next one in order or a random one that differs from the previous pick.
 */
using UnityEngine;
using com.bravavel.util;

public class PlaySoundOnFlickSignal : MonoBehaviour
{

	public Flickable[] m_flickables;
	public string[] m_sounds;
	public string m_parameter = "Bark";
	public bool m_random;
	public Animator[] m_animators;
	public SoundFXPlayer m_soundFX;

	private Disposer _disposer;
	private int _currentIndex;
	
	void Awake()
	{
		// Each sound string is passed as both arguments, and PlaySoundFX later plays it by that
		// same string.
		foreach(string sound in m_sounds)
		{
			m_soundFX.LoadAudioClipLocalizable(sound, sound);
		}

		_disposer = gameObject.AddComponent<Disposer>();

		foreach(Flickable flickable in m_flickables)
		{
			_disposer.connect(flickable.FlickedSignal, PlayNext);
		}
	}

	private void PlayNext()
	{
		foreach(Animator animator in m_animators)
		{
			animator.SetBool(m_parameter, true);
		}

		if(!m_random)
		{
			m_soundFX.PlaySoundFX(m_sounds[_currentIndex]);

			_currentIndex++;
			// With three sounds the order runs 0, 1, 2, 0.
			_currentIndex %= m_sounds.Length;
		}
		else
		{
			int next = Random.Range(0, m_sounds.Length);

			// Rerolls until the pick differs from the last one; with a single sound the check is
			// skipped so the loop cannot spin.
			while(m_sounds.Length > 1 && next == _currentIndex)
			{
				next = Random.Range(0, m_sounds.Length);
			}

			_currentIndex = next;

			m_soundFX.PlaySoundFX(m_sounds[_currentIndex]);
		}
	}

}
