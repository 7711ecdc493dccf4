/*
 * A sequence step that completes as soon as it is played. The coroutine below fades by driving the
 * material's _Cutoff from 1 down to 0 over m_fadeDuration seconds, then completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CameraTransitionIn : PlayAndComplete {
	private Coroutine _coroutine;
	
	public Image m_transition;
	public float m_fadeDuration = 1;

	const bool ACTUALLY_SHOW = false;

	public override void Play() {
		Complete();
	}

	IEnumerator FadeInCoroutine() {
		yield return null;

		float startTime = Time.time;
		float currentCutoff = 1;
		while ( currentCutoff > 0 ) {
			currentCutoff = Mathf.Lerp(1, 0, ( Time.time - startTime ) / m_fadeDuration);

			m_transition.material.SetFloat("_Cutoff", currentCutoff);

			yield return null;
		}

		Complete();
	}
}
