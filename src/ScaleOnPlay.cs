/*
 * Tweens this object's scale to m_targetScale over m_duration seconds, then completes; by default
 * it shrinks to zero.
 */
using UnityEngine;

public class ScaleOnPlay : PlayAndComplete {

	public float m_duration = 1;
	public Vector3 m_targetScale = Vector3.zero;

	public override void Play()
	{
		LeanTween.scale(gameObject, m_targetScale, m_duration).setOnComplete(Complete);
	}

}
