/*
 * Animated on-screen hand pointer for tutorials, driven by LeanTween. Callers move it to screen
 * positions or to the screen point of a world object, fake a click by shrinking and restoring its
 * scale, and fade it in or out. Fading goes through m_canvasGroup when one is assigned and
 * otherwise through the alpha of m_target. Update can also pin the hand to a tracked object every
 * frame.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour 
{
	private LTDescr _showHideTween;

	public RectTransform m_target;
	public GameObject m_objectToTrackContinuously;
	public CanvasGroup m_canvasGroup;
	public float m_fadeInDuration = 1f;
	public float m_fadeOutDuration = 1f;
	public float m_clickDuration = 0.1f;
	public float m_showAlpha = 1f;

	/// <summary>
	/// Only the fade-in time is reported; tutorials use it as the wait after both Show and Hide.
	/// </summary>
	public float fadeDuration { get { return m_fadeInDuration; } }
	public float clickDuration { get { return m_clickDuration; } }
	
	private void Start()
	{
		// With no CanvasGroup the target is made transparent at once so the hand starts hidden.
		if( !m_canvasGroup )
			LeanTween.alpha( m_target, 0f, 0f );
	}

	public void MoveTo( Vector2 position, float duration = 0.5f, LeanTweenType easeType = LeanTweenType.linear )
	{
		LeanTween.move( m_target, position, duration ).setEase( easeType );
	}
	
	public void MoveTo( GameObject obj, float duration = 0.5f, LeanTweenType easeType = LeanTweenType.linear )
	{
		// Needs a camera tagged as main; the object's world position is turned into a screen point
		// before the tween.
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(obj.transform.position);
		LeanTween.move( m_target.gameObject, screenPoint, duration ).setEase( easeType );
	}

	public void MouseDown()
	{
		// A press shrinks the hand to 0.75 in x and y over the click time; MouseUp returns it to
		// full scale.
		LeanTween.scale( m_target, new Vector3(0.75f,0.75f,1), m_clickDuration).setEase(LeanTweenType.easeOutQuad);
	}
	
	public void MouseUp()
	{
		LeanTween.scale( m_target, Vector3.one, m_clickDuration).setEase(LeanTweenType.easeOutQuad);
	}

	public void Show()
	{
		Show( false );
	}

	public void Show( bool cancelPreviousTweens = false )
	{
		// Cancels tweens on the target and, through CancelTween, on the CanvasGroup object,
		// covering both moves and fades.
		if( cancelPreviousTweens ) {
			LeanTween.cancel( m_target.gameObject );
			CancelTween();
		}
		if( m_canvasGroup == null )
			LeanTween.alpha( m_target, m_showAlpha, m_fadeInDuration);
		else
			LeanTween.value(m_canvasGroup.gameObject, 0f, m_showAlpha, m_fadeInDuration)
				.setOnUpdate(
				delegate(float alpha) {
					m_canvasGroup.alpha = alpha;
				}
			);
	}

	public void Hide()
	{
		Hide( false );
	}

	public void Hide( bool cancelPreviousTweens = false )
	{
		if( cancelPreviousTweens ) {
			LeanTween.cancel( m_target.gameObject );
			CancelTween();
		}
		if( m_canvasGroup == null )
			LeanTween.alpha( m_target, 0f, m_fadeOutDuration);
		else
			LeanTween.value(m_canvasGroup.gameObject, m_canvasGroup.alpha, 0f, m_fadeOutDuration)
				.setOnUpdate(
				delegate(float alpha) {
					m_canvasGroup.alpha = alpha;
				}
			);
	}

	void Update()
	{
		if( m_objectToTrackContinuously != null ) {
			// Sets the position every frame while a tracked object is assigned, keeping the hand
			// on that object's screen point.
			m_target.gameObject.transform.position = Camera.main.WorldToScreenPoint( m_objectToTrackContinuously.transform.position );
		}
	}
		
	public void CancelTween()
	{
		// Picks whichever object the fade tweens run on, so it cancels only fades and leaves
		// m_target moves alone when a CanvasGroup is set.
		GameObject tweenObj = m_canvasGroup == null ? m_target.gameObject : m_canvasGroup.gameObject;
		LeanTween.cancel(tweenObj);	
	}
}
