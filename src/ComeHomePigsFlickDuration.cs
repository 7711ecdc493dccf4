/*
 * Turns the speed of each flick into an animation time and writes it into the first section of
 * both a path tween and a rotation tween. Speeds outside the start and end velocities are clamped
 * to the matching duration, and speeds between them are blended.
 */
using UnityEngine;
using com.bravavel.util;


public class ComeHomePigsFlickDuration : MonoBehaviour {

	public Flickable m_flickable;
	public TweenPath m_tweenPath;
	public TweenRotation m_tweenRotation;

	public float m_startVelocity;
	public float m_endVelocity;
	public float m_startDuration;
	public float m_endDuration;

	private Disposer _disposer;

	private void Awake()
	{
		_disposer = gameObject.AddComponent<Disposer>();
		_disposer.connect(m_flickable.FlickedVelocitySignal, SetDuration);
	}

	private void SetDuration(Vector3 velocity)
	{
		float duration = 0;

		Debug.Log(velocity.magnitude);

		// With start 2 and end 10, a speed of 1 gives m_startDuration and a speed of 12 gives
		// m_endDuration. This ordering assumes m_startVelocity is below m_endVelocity.
		if(velocity.magnitude < m_startVelocity)
		{
			duration = m_startDuration;
		}
		else if(velocity.magnitude > m_endVelocity)
		{
			duration = m_endDuration;
		}
		else
		{
			// v is the 0..1 fraction between the two velocities, used as the blend factor between
			// the two durations: start 3, end 1, v 0.5 gives 2.
			float v = (velocity.magnitude - m_startVelocity) / (m_endVelocity - m_startVelocity);
			duration = Mathf.Lerp(m_startDuration, m_endDuration, v);
		}

		Debug.Log(velocity.magnitude + " | " + duration);

		// Both tweens get the same time, so the path and the rotation finish together.
		m_tweenPath.Sections[0].m_animationTime = duration;
		m_tweenRotation.Sections[0].m_animationTime = duration;
	}

}
