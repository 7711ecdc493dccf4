/*
 * Pulses a UI element's alpha toward opaque and back a set number of times on real time. Any pulse
 * in progress is restarted, and the optional particles play too.
 */
using UnityEngine;

public class ImagePulse : MonoBehaviour
{
    private LTDescr _tween;
    public RectTransform m_target;
    public ParticleSystem m_particles;
    public int m_numberOfPulses = 1;
    public float m_pulseDuration = 0.5f;

    public void Pulse()
    {
        if (_tween != null)
        {
            _tween.cancel();
            _tween = null;
        }

        _tween = LeanTween.alpha(m_target, 1, m_pulseDuration).setLoopType(LeanTweenType.pingPong).setRepeat(m_numberOfPulses * 2);
		_tween.setUseEstimatedTime(true);
		
		if(m_particles != null)
			m_particles.Play();
    }
}
