/*
 * A sequence step that completes as soon as it is played. The coroutine below fades by driving the
 * material's _Cutoff from 0 up to 1 over m_fadeDuration seconds, then completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CameraTransitionOut : PlayAndComplete {
	private Coroutine _coroutine;
	
	public Image m_transition;
	public float m_fadeDuration = 1;

	const bool ACTUALLY_SHOW = false;

	public override void Play() {
		Complete();
	}

	IEnumerator FadeOutCoroutine() {
		yield return null;

		float startTime = Time.time;
		float currentCutoff = 0;
		while ( currentCutoff < 1 ) {
			currentCutoff = Mathf.Lerp(0, 1, ( Time.time - startTime ) / m_fadeDuration);

			m_transition.material.SetFloat("_Cutoff", currentCutoff);

			yield return null;
		}

		Complete();
	}
}
