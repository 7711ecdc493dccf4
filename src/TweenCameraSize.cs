/*
 * A PlayAndComplete that tweens this camera's orthographic size linearly to the configured end
 * size over the configured time, then completes. It can also start itself in Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class TweenCameraSize : PlayAndComplete
{
	[System.Serializable]
	private class TweenCameraSizeSection
	{
		public float m_endSize = 1f;
		public float m_animationTime = 1f;
	}
	
	public bool m_playOnStart;
	[SerializeField]
	private TweenCameraSizeSection _tweenInfo;

	void Start()
	{
		if (this.m_playOnStart)
			Play ();
	}
	
	public override void Play()
	{
		StartCoroutine(TweenCoroutine());
	}
	
	IEnumerator TweenCoroutine()
	{
		yield return null;
		
		float startTime = Time.time;
		float endtime = startTime + this._tweenInfo.m_animationTime;
		
		Camera camera = GetComponent<Camera>();
		float startSize = camera.orthographicSize;
		float difference = Mathf.Abs(startSize - this._tweenInfo.m_endSize);
		
		while (camera.orthographicSize != this._tweenInfo.m_endSize)
		{
			// Stepping from the fixed start size caps the step at the full difference. The size
			// therefore lands exactly on the end value once the animation time has passed, and the
			// loop ends. For example, going from 5 to 3 over 1 second gives a size of 4 at 0.5
			// seconds.
			camera.orthographicSize = Mathf.MoveTowards(startSize, this._tweenInfo.m_endSize, difference * ((Time.time - startTime) / (endtime - startTime)));
			yield return null;
		}
		
		this.Complete();
	}
}
