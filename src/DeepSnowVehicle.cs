/*
 * Drives a vehicle along a chain of path points one step at a time. Each child of m_pathPoints is
 * a trigger, and when one fires the vehicle's target becomes that point's index. Update tweens the
 * vehicle to the next point whenever it is idle and behind its target, with louder engine audio
 * and particles during each move. MoveComplete then advances the current index and emits
 * SignalComplete near the end of the chain. The audio drops back to its idle pitch and volume once
 * the third particle system has no live particles.
 */
using UnityEngine;
using com.bravavel.util;

public class DeepSnowVehicle : MonoBehaviour
{
	public GameObject m_pathPoints;
	public Signal SignalComplete;
	public Transform m_transformTracker;
	public GameObject m_vehiclePivot;

	private GameObject[] _pathColliders;
	private int _currentIndex;
	private int _targetIndex;
	private bool _startMoving;
	private ParticleSystem[] _particles;
	
	void Awake()
	{
		// Created in Awake, which Unity runs before any Start, so other components can connect to
		// it from their own Start.
		SignalComplete = new Signal();
	}

	void Start ()
	{
		transform.GetComponent<AudioSource>().pitch = 0.8f;
		transform.GetComponent<AudioSource>().volume = 0.3f;

		_pathColliders = new GameObject[m_pathPoints.transform.childCount];

		for (int i = 0; i < m_pathPoints.transform.childCount; i++)
		{
			_pathColliders[i] = m_pathPoints.transform.GetChild(i).gameObject;
			// These connections are one-shot, so each path point can set the target only once.
			_pathColliders[i].GetComponent<ChainTrigger>().OnTriggerSignal.connect(OnPathTriggered).once();
		}

		_particles = m_vehiclePivot.transform.FindChild("Particles").GetComponentsInChildren<ParticleSystem>();

		// The vehicle faces the next point's local Y rotation turned by 180 degrees, and the same
		// rule is used before every move.
		LeanTween.rotateY(m_vehiclePivot, _pathColliders[_currentIndex + 1].transform.localEulerAngles.y + 180, 1.5f);
	}

	private void OnPathTriggered(Collider collider)
	{
		Debug.Log("PATH TRIGGERED");

		for (int i = 0; i < _pathColliders.Length; i++)
		{
			// Relies on the triggered collider's parent listing its children in the same order as
			// _pathColliders, so the matching i is that point's index.
			Transform col = collider.transform.parent.GetChild(i);

			if (col == collider.transform)
			{
				SetTargetIndex(i);
				break;
			}
		}
	}

	public void SetTargetIndex(int index)
	{
		_targetIndex = index;

		Debug.Log("TARGET INDEX IS " + _targetIndex);
	}

	// Update is called once per frame
	void Update ()
	{
		// _startMoving blocks a new tween until MoveComplete. With current 0 and target 3, the
		// vehicle makes three back-to-back 0.5 s moves.
		if (!_startMoving && _currentIndex < _targetIndex)
		{
			_startMoving = true;

			LeanTween.rotateY(m_vehiclePivot, _pathColliders[_currentIndex + 1].transform.localEulerAngles.y + 180, 0.5f);

			transform.GetComponent<AudioSource>().pitch = 1f;
			transform.GetComponent<AudioSource>().volume = 0.4f;
			LeanTween.move(gameObject, _pathColliders[_currentIndex + 1].transform.position, 0.5f).setOnComplete(MoveComplete);

			for (int i = 0; i < _particles.Length; i++)
			{
				_particles[i].Play();
			}
		}
		else
		{
			// Runs on every frame that does not start a move, including mid-move, and needs at
			// least three particle systems under Particles.
			if (_particles[2].particleCount == 0)
			{
				transform.GetComponent<AudioSource>().pitch = 0.8f;
				transform.GetComponent<AudioSource>().volume = 0.3f;
			}
		}
	}

	void MoveComplete()
	{
		_currentIndex++;
		_startMoving = false;

		// With 6 points this emits when _currentIndex reaches 4, the second-to-last point, and
		// again after any later move.
		if (_currentIndex >= _pathColliders.Length - 2)
		{
			SignalComplete.emit();
		}
	}
}
