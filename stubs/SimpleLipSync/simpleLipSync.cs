// Stand-in for the simpleLipSync plug-in (not available here). Setting isTalking to true plays the
// sound chosen with setSound on the object's AudioSource; there is no mouth to animate.
using UnityEngine;

public class simpleLipSync : MonoBehaviour
{
	public AudioClip[] Sounds = new AudioClip[0];

	int _sound;
	bool _talking;

	public bool isTalking
	{
		get { return _talking; }
		set {
			_talking = value;
			AudioSource source = GetComponent<AudioSource>();
			if (value && source != null && _sound >= 0 && _sound < Sounds.Length) {
				source.clip = Sounds[_sound];
				source.Play();
			}
		}
	}

	/// The frequency band and band count of the mouth analysis; nothing is analysed here.
	public void Setup(int minFrequency, int maxFrequency, int bands) { }

	public void setSound(int index) { _sound = index; }
}
