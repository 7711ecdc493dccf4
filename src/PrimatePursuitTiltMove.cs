using UnityEngine;

/// <summary>
/// Using Accelerometer to move a GameObject on the X and Z axis for the iOS game Primate Pursuit
/// </summary>
public class PrimatePursuitTiltMove : TiltMove
{

    /// <summary>
    /// Audio source played while changing lanes
    /// </summary>
    private AudioSource _laneChangeSFXSource;

    private float m_tiltRotationSpeed = 2.5f;
    private Quaternion _targetRotation = new Quaternion(0, 0, 0.1f, 1);
    /// <summary>
    /// Cache off the lane change audio source
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _laneChangeSFXSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Pans the lane change sound and leans the object with the tilt input.
    /// </summary>
    public virtual void FixedUpdate()
    {
        base.FixedUpdate();               
        // Sound plays only while tilt is past the dead zone, and pans with the tilt direction.
        _laneChangeSFXSource.enabled = Mathf.Abs(m_currentTiltInput.x) > m_deadZone;
        _laneChangeSFXSource.panStereo = m_currentTiltInput.x;
        // Leans against the tilt; the slerp eases toward that lean rather than snapping.
        _targetRotation.z = -0.05f * m_currentTiltInput.x;
        gameObject.transform.rotation = Quaternion.Slerp(transform.rotation, _targetRotation, Time.deltaTime * m_tiltRotationSpeed);
    }
}
