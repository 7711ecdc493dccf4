/*
 * Turns a drag into a physics flick. StartDrag stores the start time, freezes the optional target
 * body and starts the tracker. Flick must come after it: it stops tracking and reads the tracked
 * delta over the elapsed time, capped at the maximum. It then scales that delta per axis and
 * clamps each axis between the minimum and the maximum. Only a result longer than the threshold is
 * applied as velocity; in that case the tracker is cleared, the three signals fire and the
 * component disables itself.
 */
using UnityEngine;
using com.bravavel.util;

public class Flickable : MonoBehaviour
{
	public Signal FlickedSignal = new Signal();
	public Signal<Flickable> FlickedExtraSignal = new Signal<Flickable>();
	public Signal<Vector3> FlickedVelocitySignal = new Signal<Vector3>();

	/// <summary>
	/// Cap on the seconds passed to GetDelta; a drag held for 2 s is measured as 0.5 s.
	/// </summary>
	public float m_maximumDeltaDuration = 0.5f;
	/// <summary>
	/// The default keeps only the x movement and drops y and z.
	/// </summary>
	public Vector3 m_velocityMultiplier = Vector3.right;
	public Vector3 m_minimumVelocity = Vector3.zero;
	/// <summary>
	/// Infinite defaults mean no upper clamp until set in the inspector.
	/// </summary>
	public Vector3 m_maximumVelocity = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
	public float m_threshold = 0.25f;
	
	
	private float _startTime;

	public Rigidbody m_target;
	public MovementTracker m_tracker;

	public void StartDrag()
	{
		_startTime = Time.time;
		if(m_target != null)
		{
			// A kinematic body is not moved by physics during the drag, and zeroing the velocity
			// stops earlier motion from carrying over.
			m_target.isKinematic = true;
			m_target.velocity = Vector3.zero;
		}
		m_tracker.StartTracking();
	}

	public void Flick()
	{
		m_tracker.StopTracking();
		if(m_target != null)
		{
			m_target.isKinematic = false;
		}

		float dt = Time.time - _startTime;
		if(dt > m_maximumDeltaDuration)
		{
			dt = m_maximumDeltaDuration;
		}

		Vector3 delta = m_tracker.GetDelta(dt);

		// Component-wise product: a delta of (3,1,0) with multiplier (1,0,0) gives (3,0,0).
		Vector3 adjustedVelocity = new Vector3(delta.x * m_velocityMultiplier.x, 
		                                       delta.y * m_velocityMultiplier.y, 
		                                       delta.z * m_velocityMultiplier.z);

		// Minimums are applied before maximums, so on an axis where the minimum exceeds the
		// maximum, the maximum wins.
		if(adjustedVelocity.x < m_minimumVelocity.x)
		{
			adjustedVelocity = new Vector3(m_minimumVelocity.x, adjustedVelocity.y, adjustedVelocity.z);
		}

		if(adjustedVelocity.y < m_minimumVelocity.y)
		{
			adjustedVelocity = new Vector3(adjustedVelocity.x, m_minimumVelocity.y, adjustedVelocity.z);
		}

		if(adjustedVelocity.z < m_minimumVelocity.z)
		{
			adjustedVelocity = new Vector3(adjustedVelocity.x, adjustedVelocity.y, m_minimumVelocity.z);
		}

		if(adjustedVelocity.x > m_maximumVelocity.x)
		{
			adjustedVelocity = new Vector3(m_maximumVelocity.x, adjustedVelocity.y, adjustedVelocity.z);
		}

		if(adjustedVelocity.y > m_maximumVelocity.y)
		{
			adjustedVelocity = new Vector3(adjustedVelocity.x, m_maximumVelocity.y, adjustedVelocity.z);
		}

		if(adjustedVelocity.z > m_maximumVelocity.z)
		{
			adjustedVelocity = new Vector3(adjustedVelocity.x, adjustedVelocity.y, m_maximumVelocity.z);
		}
		
		// With the default threshold 0.25, a result of (0.2,0,0) sets no velocity, emits nothing
		// and leaves the tracker's deltas in place.
		if(adjustedVelocity.magnitude > m_threshold)
		{
			if(m_target != null)
			{
				m_target.velocity = adjustedVelocity;
			}
			m_tracker.ClearDeltas();

			FlickedVelocitySignal.emit(adjustedVelocity);
			FlickedSignal.emit();
			FlickedExtraSignal.emit(this);
			// Disabling stops Unity callbacks only; StartDrag and Flick can still be called
			// directly.
			enabled = false;
		}
	}
}
