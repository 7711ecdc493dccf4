/*
 * Serializable data pairing a reward with its sprite, audio clip names and stretch-image flag.
 */
using UnityEngine;

[System.Serializable]
public class RescueReward 
{
	public RescueRewards Reward;

	public Sprite m_sprite;

	public string m_earnedAudioClip;
	public string m_notEarnedAudioClip;
	public bool m_hasStretchImage = true;
}
