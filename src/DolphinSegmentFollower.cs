/*
 * This path follower adds swim sounds and an animator Swim flag. When the first segment is still
 * the target, it uses its own short move there. It calls ArrivedAtFinalSegment once the index
 * reaches m_goalSegment.
 */
using UnityEngine;

public class DolphinSegmentFollower : PathSegmentFollower
{
    public AudioClip[] m_swimSFX;
    public SoundFXPlayer m_soundFx;
    public Animator m_dolphinAnimator;

    public int m_goalSegment = 22;

    protected override void AnimateToNextSegment()
    {
        PlaySwimSFX();

        // At index 0, the base animation is bypassed. The object moves to the first segment in a
        // fixed 0.5 seconds while its rotation still takes the normal segment time.
        if (_segmentActualIndex > 0)
        {
            base.AnimateToNextSegment();
        }
        else
        {
            _isAnimating = true;

            m_dolphinAnimator.SetBool("Swim", true);

            LeanTween.move(m_objectToAnimate, m_pathSegments[_segmentActualIndex].transform.position, 0.5f)
                .setOnComplete(ArrivedAtSegment);

            LeanTween.rotateY(m_objectToAnimate, m_pathSegments[_segmentActualIndex].transform.localEulerAngles.y + m_rotationOffset, m_animationTimeBetwenSegments);
        }
    }

    public void PlaySwimSFX()
    {
        m_soundFx.PlayRandomFXOneShot(m_swimSFX, 0.6f);
    }

    protected override void ArrivedAtSegment()
    {
        base.ArrivedAtSegment();

        // The Swim flag follows _isAnimating as the base arrival handler leaves it.
        m_dolphinAnimator.SetBool("Swim", _isAnimating);

        if (_segmentActualIndex == m_goalSegment)
        {
            ArrivedAtFinalSegment();
        }
    }
}
