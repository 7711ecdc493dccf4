/*
 * Bounces a UI element's scale up by a multiplier and back on a ping-pong loop. It remembers the
 * untouched scale so that a restart mid-bounce begins from the original size.
 */
using UnityEngine;

public class ImageBounce : MonoBehaviour
{
    private LTDescr _tween;
    private Vector3 _restScale;
    public RectTransform m_target;
    public float m_bounceDuration = 1f;
    public float m_scaleMulitplier = 1.1f;

    public void Bounce()
    {
        if (_tween != null)
        {
            _tween.cancel();
            _tween = null;
            // A cancelled bounce leaves the target enlarged, so it goes back to its rest scale.
            m_target.localScale = _restScale;
        }
        else
        {
            // The scale is captured only when no tween is running, so an enlarged mid-bounce size
            // is never stored as the rest size.
            _restScale = m_target.localScale;
        }

        // Each leg lasts a quarter of m_bounceDuration.
        _tween = LeanTween.scale(m_target, m_target.localScale * m_scaleMulitplier, m_bounceDuration / 4).setLoopType(LeanTweenType.pingPong).setRepeat(4);
        _tween.setEase(LeanTweenType.easeInOutSine);
		// Real time is used, so the bounce still plays when Time.timeScale is 0.
		_tween.setUseEstimatedTime(true);
    }
}
