/*
 * Moves a particle system to where the first touch's ray hits m_layerMask geometry, starting it
 * and looping audio on a hit. When the touch misses, stays still or ends, a stop is scheduled
 * after m_stopDelay, then the system and every sub-emitter are stopped.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RaycastMoveParticleSystem : MonoBehaviour
{
	public AudioSource m_particleAudio;
	public Camera m_camera;
	public LayerMask m_layerMask;
	public float m_stopDelay = 0.5f;

	public ParticleSystem[] m_subEmitters;

	private bool _particleSystemStopping;
	private float _particleSystemStopTime;
	private Vector2 _lastInputPosition;
	/// <summary>
	/// Marks "no touch"; no real screen position equals it.
	/// </summary>
	private Vector2 _noInputVector = new Vector2(float.MinValue, float.MinValue);
	
	private ParticleSystem _particleSystem;
	private RaycastHit _hit;
	private Ray _ray;
	
	public bool isParticleSystemStopping
	{
		get { return _particleSystemStopping; }
	}
	
	private void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}
	
	private void Update()
	{
		Vector2 inputPosition = GetInputPosition();
		
		// An unchanged position, including a touch held still or the no-touch marker seen twice,
		// falls to the else branch and starts the stop timer.
		if (inputPosition != _lastInputPosition)
		{
			_lastInputPosition = inputPosition;
			
			if (_lastInputPosition != _noInputVector)
			{
				_ray = m_camera.ScreenPointToRay(inputPosition);
				
				if (Physics.Raycast(_ray, out _hit, float.MaxValue, m_layerMask))
				{
					if (_particleSystemStopping)
					{
						_particleSystemStopping = false;
					}
					
					if (_particleSystem.isStopped)
					{
						_particleSystem.Play();
						if(m_particleAudio != null && m_particleAudio.isPlaying == false)
						{
							m_particleAudio.Play();
							m_particleAudio.loop = true;
						}
					}
					
					_particleSystem.transform.position = _hit.point;
				}
				else if (_particleSystem.isPlaying && m_stopDelay > 0)
				{
					_particleSystemStopping = true;
					// Example: a miss at Time.time 3.0 with m_stopDelay 0.5 stops the systems on
					// the first frame after 3.5, unless a hit clears the flag first.
					_particleSystemStopTime = Time.time + m_stopDelay;
				}
			}
		}
		else if (!_particleSystemStopping && m_stopDelay > 0)
		{
			// With m_stopDelay at zero or below no stop is ever scheduled.
			_particleSystemStopping = true;
			_particleSystemStopTime = Time.time + m_stopDelay;
		}
		
		if (_particleSystemStopping)
		{
			if (Time.time > _particleSystemStopTime)
			{
				_particleSystem.Stop();

				foreach (ParticleSystem system in m_subEmitters)
				{
					system.Stop();
				}
			}
			// Looping is switched off on every frame while a stop is pending, so the audio ends
			// after its current play.
			if(m_particleAudio != null)
			{
				m_particleAudio.loop = false;
			}
		}
	}
	
	private Vector2 GetInputPosition()
	{
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).position;
		}
		else
		{
			return _noInputVector;
		}
	}
}
