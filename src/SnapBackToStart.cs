/*
 * Returns m_target to a recorded position and rotation using LeanTween. The pose is taken from the
 * target in Start or passed in through UpdateStartingData. SnapBack plays m_audioSource while
 * moving and rotating the target over m_duration.
 */
using UnityEngine;

public class SnapBackToStart : MonoBehaviour 
{
	public GameObject m_target;
	public AudioSource m_audioSource;
	public float m_duration = 1.0f;

	public com.bravavel.util.Signal	snapBackCompleteSignal = new com.bravavel.util.Signal();

	private Vector3 _startPosition;
	private Vector3 _startRotation;

	// Use this for initialization
	private void Start () 
	{
		UpdateStartingData();
	}

	public void UpdateStartingData()
	{
		_startPosition = m_target.transform.position;
		_startRotation = m_target.transform.eulerAngles;
	}

	public void UpdateStartingData(Vector3 startPosition, Vector3 startRotation)
	{
		_startPosition = startPosition;
		_startRotation = startRotation;
	}

	public void SnapBack()
	{
		if(m_audioSource != null)
		{
			m_audioSource.Play();
		}

		// Only the move tween's completion stops the sound and emits the signal; the rotate tween
		// runs for the same duration.
		LeanTween.move(m_target, _startPosition, m_duration).setOnComplete(() => { if(m_audioSource != null) { m_audioSource.Stop(); }; snapBackCompleteSignal.emit(); });
		LeanTween.rotate(m_target, _startRotation, m_duration);
	}
}
