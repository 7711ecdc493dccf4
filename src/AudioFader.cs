/*
 * Coroutine that ramps an AudioSource's volume from 0 to 1, or from 1 to 0, over about fadeTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class AudioFader : MonoBehaviour {

	public enum FadeType {
		In,
		Out
	}

	public IEnumerator FadeAudio( AudioSource source, float fadeTime, FadeType fadeType ) {
		
		Debug.Log( "AudioFader::FadeAudio() fadeTime:" + fadeTime + " fadeType:" + fadeType );
		
		float start   = ( fadeType == FadeType.In ) ? 0.0f : 1.0f;
		float end     = ( fadeType == FadeType.In ) ? 1.0f : 0.0f;

		float i = 0.0f;
		// With fadeTime 2, step is 0.5, so i gains half of each frame's elapsed seconds.
		float step = 1.0f / fadeTime ;
		
		while (i <= 1.0f)
		{
			i += step * Time.deltaTime;
			source.volume = Mathf.Lerp(start, end, i);
			Debug.Log(source.volume);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}

	}
}
