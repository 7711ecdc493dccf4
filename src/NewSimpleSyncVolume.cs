using UnityEngine;

/// <summary>
/// How loud its AudioSource is, for NewSimpleSyncRotation to open the mouth by. No samples are
/// read: a playing source counts as TALKING_INTENSITY, a silent one as 0.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class NewSimpleSyncVolume : MonoBehaviour
{
	/// <summary>
	/// With NewSimpleSyncRotation's default motion scale of 10 this opens the mouth halfway.
	/// </summary>
	private const float TALKING_INTENSITY = 0.05f;

	private AudioSource _audioSource;

	public float intensity
	{
		get { return _audioSource.isPlaying ? TALKING_INTENSITY : 0f; }
	}

	void Awake()
	{
		_audioSource = GetComponent<AudioSource>();
	}
}
