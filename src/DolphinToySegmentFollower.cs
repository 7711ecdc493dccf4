/*
 * Plays a random swim sound on every segment move. After index 4, it also sets the dolphin
 * follower's progress to trail this one.
 */
using UnityEngine;

public class DolphinToySegmentFollower : PathSegmentFollower 
{
    public AudioClip[] m_swimSFX;
    public SoundFXPlayer m_soundFx;
    public DolphinSegmentFollower m_dolphinSegmentFollower;

    protected override void AnimateToNextSegment()
    {
        m_soundFx.PlayRandomFXOneShot(m_swimSFX, .6f);

        base.AnimateToNextSegment();

        if(_segmentActualIndex > 4)
        {
            // For example, if this toy is at 0.6 complete, the dolphin is set to 0.45.
            m_dolphinSegmentFollower.PercentComplete = PercentComplete - 0.15f;
        }
    }
}
