/*
 * Smoothly trails the followed Transform. Each frame it adds the target's movement on the enabled
 * axes to _targetPosition, and when this object is farther than m_padding from that point on every
 * enabled axis, it SmoothDamps toward it. The speed cap rises from zero at m_padding to m_maxSpeed
 * at m_maxPadding, averaged over the enabled axes. Reset snaps the followed object onto this one
 * and reseeds the stored positions.
 */
using UnityEngine;

public class PaddedSmoothFollower : MonoBehaviour
{      
	public bool m_followX = true;
	public bool m_followY = true;
	public bool m_followZ = true;
	public float m_maxSpeed = 0.1f;
	public float m_smoothTime = 0.15f;
	public Vector3 m_padding;
	public Vector3 m_maxPadding;
	public Transform m_objectToFollow;

	Vector3 _priorPosition = Vector3.zero;
	Vector3 _targetPosition;
	Vector3 _velocity;

	void Start()
	{
		//stored for detection of null updates
		_targetPosition = transform.position;

		// Start needs m_objectToFollow assigned. Seeding the prior position here makes the first
		// Update's delta zero.
		_priorPosition = m_objectToFollow.position;
	}

	void Update() 
	{            
		Vector3 movement = m_objectToFollow.position - _priorPosition;
		
		if (!m_followX)
		{
			movement.x = 0f;
		}
		if (!m_followY)
		{
			movement.y = 0f;
		}
		if (!m_followZ)
		{
			movement.z = 0f;
		}

		// The target point collects movement instead of copying the target's position, so the
		// follower keeps its starting offset from the target.
		_targetPosition += movement;
		
		if (_targetPosition != transform.position)
		{
			Vector3 separation = transform.position - _targetPosition;
			
			separation.x = Mathf.Abs(separation.x);
			separation.y = Mathf.Abs(separation.y);
			separation.z = Mathf.Abs(separation.z);
			
			if (!m_followX || m_padding.x < separation.x)
			{
				if (!m_followY || m_padding.y < separation.y)
				{
					if (!m_followZ || m_padding.z < separation.z)
					{
						// Example with only x followed, padding 1, max padding 3 and separation 2:
						// Normalize01 gives 0.5, so SmoothDamp gets half of m_maxSpeed as its
						// speed cap.
						float speedMod = 0f;
						int factors = 0;
						
						if (m_followX)
						{
							speedMod += Normalize01(separation.x, m_padding.x, m_maxPadding.x);
							factors++;
						}
						if (m_followY)
						{
							speedMod += Normalize01(separation.y, m_padding.y, m_maxPadding.y);
							factors++;
						}
						if (m_followZ)
						{
							speedMod += Normalize01(separation.z, m_padding.z, m_maxPadding.z);
							factors++;
						}
						
						speedMod /= factors;

						transform.position = Vector3.SmoothDamp(
							transform.position, 
							_targetPosition, 
							ref _velocity, 
							m_smoothTime, 
							m_maxSpeed * speedMod, 
							Time.deltaTime);
					}
				}
			}
		}
		
		_priorPosition = m_objectToFollow.position;
	}

	private static float Normalize01(float value, float min, float max, bool clamp = true)
	{
		// Maps min to 0 and max to 1 in a straight line and clamps to that range by default. min
		// and max must differ.
		float result = (value - min) / (max - min);
		
		if (clamp)
		{
			if (result < 0)
			{
				result = 0;
			}
			else if (result > 1)
			{
				result = 1;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Moves the followed object onto this object on the followed axes and keeps its other
	/// coordinates. It then sets the target point to this object's position and the prior position
	/// to the moved target's, so the next Update sees no movement.
	/// </summary>
	public void Reset()
	{
		Vector3 temp = m_objectToFollow.transform.position;

		if (m_followX)
		{
			temp.x = gameObject.transform.position.x;
		}
		if (m_followY)
		{
			temp.y = gameObject.transform.position.y;
		}
		if (m_followZ)
		{
			temp.z = gameObject.transform.position.z;
		}

		m_objectToFollow.transform.position = temp;
		_targetPosition = transform.position;
		_priorPosition = m_objectToFollow.position;
	}
}
