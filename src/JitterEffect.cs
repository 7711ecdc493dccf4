/*
 * While enabled, keeps tweening the object's local position to random points within
 * m_maxJitterDistance of where it sat when enabled, and each tween starts the next when it
 * completes.
 */
using UnityEngine;

public class JitterEffect : MonoBehaviour {

	public float m_maxJitterDistance = 0.025f;
	public float m_jitterDuration = 0.1f;

	Vector3 _originalPosition;
	Vector3 _nextTargetPosition;

	void OnEnable()
	{
		_originalPosition = gameObject.transform.localPosition;
		TweenComplete();
	}

	void TweenComplete()
	{
		_nextTargetPosition = Random.insideUnitSphere * m_maxJitterDistance + _originalPosition;
		LeanTween.moveLocal(gameObject, _nextTargetPosition, m_jitterDuration).setOnComplete(TweenComplete);
	}

	void OnDisable()
	{
		// Cancels every LeanTween tween on this object, which ends the loop.
		LeanTween.cancel(gameObject);
	}

}
