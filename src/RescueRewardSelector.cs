/*
 * Drives one reward slot in the UI. UpdateRewardStatus looks up the reward at m_globalRewardIndex
 * in GlobalSettings.activeRewards, and SetReward turns it into a sprite, material, tint and
 * stretch-image state while preloading its audio. The earned state has three values. PlayVoiceOver
 * emits ClickedSignal, then plays the clip that matches the state SetReward last stored. Until
 * UpdateRewardStatus has run, _currentReward is unset and PlayVoiceOver only sends the signal.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RescueRewardSelector : MonoBehaviour
{
	/// <summary>
	/// Position in GlobalSettings.activeRewards; an index at or past its length shows the empty
	/// slot.
	/// </summary>
	public int m_globalRewardIndex;

	public Image m_image;
	public Image m_unearnedStretchImage;
	public Image m_earnedStretchImage;

	public Material m_notEarnedMaterial;

	public RescueReward[] m_rewards;
	public SoundFXPlayer m_soundFXPlayer;

	private const string UNEARNED = "Ryder/ryder_82_9";

	private RescueReward _currentReward;
	/// <summary>
	/// True means earned and false means not earned. Null draws the sprite dimmed with
	/// m_notEarnedMaterial and plays the unearned clip; it is also the value for an empty slot.
	/// </summary>
	private bool? _currentEarned = false;
	private bool _currentCongratulated = true;

	public com.bravavel.util.Signal	ClickedSignal = new com.bravavel.util.Signal();

	public bool? CurrentRewardEarned
	{
		get{ return _currentEarned; }
	}

	public bool CurrentRewardCongratulated
	{
		get{ return _currentCongratulated; }
	}

	private IEnumerator Start()
	{
		yield return null;
		// Loads the shared clip one frame after Start, so PlayVoiceOver can later fetch it by the
		// same key.
		m_soundFXPlayer.LoadAudioClipLocalizable(UNEARNED, UNEARNED);
	}

	public void UpdateRewardStatus()
	{
		if(m_globalRewardIndex < GlobalSettings.activeRewards.Length)
		{
			RescueRewards r = GlobalSettings.activeRewards[m_globalRewardIndex];
			if(r != RescueRewards.None)
			{
					SetReward( r, GlobalSettings.rewardEarnedState[r] );
			}
			else
			{
				SetReward( r );
			}
		}
		else
		{
			SetReward( RescueRewards.None );
		}
	}

	private void SetReward(RescueRewards rescueReward, bool? earned = null)
	{
		if(rescueReward != RescueRewards.None)
		{
			_currentEarned = earned;
			// True when the earned state equals the stored congratulated state: earned true with
			// congratulated true gives true, and earned true with congratulated false gives false.
			_currentCongratulated = _currentEarned == GlobalSettings.rewardCongratulatedState[rescueReward];
	
			// First throws when no element of m_rewards has this Reward, so every non-None active
			// reward needs a matching entry.
			_currentReward = m_rewards.ToList().First(r => r.Reward == rescueReward);

			m_soundFXPlayer.LoadAudioClipLocalizable(_currentReward.m_earnedAudioClip, _currentReward.m_earnedAudioClip);
			m_soundFXPlayer.LoadAudioClipLocalizable(_currentReward.m_notEarnedAudioClip, _currentReward.m_notEarnedAudioClip);

			m_image.sprite = _currentReward.m_sprite;

			// The tint and both stretch images are reset first, so each branch below turns on at
			// most one stretch image.
			m_image.color = Color.white;
			m_unearnedStretchImage.enabled = false;
			m_earnedStretchImage.enabled = false;

			if(earned != null)
			{
				if((bool)earned)
				{
					m_image.material = null;
					if(_currentReward.m_hasStretchImage)
					{
						m_earnedStretchImage.enabled = true;
					}
				}
				else
				{
					m_image.material = null;
					if(_currentReward.m_hasStretchImage)
					{
						m_unearnedStretchImage.enabled = true;
					}
				}
			}
			else
			{
				// In the null state the sprite uses the not-earned material at 75% alpha.
				m_image.material = m_notEarnedMaterial;
				m_image.color = new Color(1,1,1,0.75f);
				if(_currentReward.m_hasStretchImage)
				{
					m_unearnedStretchImage.enabled = true;
				}
			}
		}
		else
		{
			// An empty slot keeps the image component but clears its sprite and makes it fully
			// transparent.
			_currentEarned = null;
			_currentReward = null;
			m_image.sprite = null;
			m_image.color = new Color(0,0,0,0);
			m_unearnedStretchImage.enabled = false;
			m_earnedStretchImage.enabled = false;
		}
	}

	public void PlayVoiceOver()
	{
		// The signal is sent even when the slot is empty.
		ClickedSignal.emit();

		if(_currentReward != null && _currentReward.Reward != RescueRewards.None)
		{
			if(_currentEarned == null)
			{
				// In the null state, rewards with a stretch image play the shared clip instead of
				// their own not-earned clip.
				if(_currentReward.m_hasStretchImage) 
				{
					// A clip is started only when the source is idle or holds a different clip, so
					// repeated clicks don't restart a clip that is already playing.
					if(!m_soundFXPlayer.m_audioSource.isPlaying || m_soundFXPlayer.m_audioSource.clip != m_soundFXPlayer.GetClip(UNEARNED) )
						m_soundFXPlayer.PlaySoundFX(UNEARNED, false, 1.0f, true);
				}
				else
				{
					if(!m_soundFXPlayer.m_audioSource.isPlaying || m_soundFXPlayer.m_audioSource.clip != m_soundFXPlayer.GetClip(_currentReward.m_notEarnedAudioClip ) )
						m_soundFXPlayer.PlaySoundFX(_currentReward.m_notEarnedAudioClip, false, 1.0f, true);
				}
			}
			else if((bool)_currentEarned)
			{
				if(!m_soundFXPlayer.m_audioSource.isPlaying || m_soundFXPlayer.m_audioSource.clip != m_soundFXPlayer.GetClip(_currentReward.m_earnedAudioClip ) )
					m_soundFXPlayer.PlaySoundFX(_currentReward.m_earnedAudioClip, false, 1.0f, true);
			}
			else
			{
				if(!m_soundFXPlayer.m_audioSource.isPlaying || m_soundFXPlayer.m_audioSource.clip != m_soundFXPlayer.GetClip(_currentReward.m_notEarnedAudioClip ) )
					m_soundFXPlayer.PlaySoundFX(_currentReward.m_notEarnedAudioClip, false, 1.0f, true);
			}
		}
	}
}
