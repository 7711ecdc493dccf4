/*
 * Turns the object in local space to face the direction it moved since the last frame, at no more
 * than m_turnSpeed degrees per second.
 */
using UnityEngine;

public class MovementRotation : MonoBehaviour {
    
    public bool m_ignoreY = true;

    public float m_turnSpeed = 1;

    private Vector3    _lastPosition;
    private Quaternion _targetRotation;

    void Start() {
        _lastPosition  = transform.localPosition;
        _targetRotation = transform.localRotation;
    }

    void Update() {
        if (_lastPosition != transform.localPosition) {
            Vector3 direction = transform.localPosition - _lastPosition;
            // With m_ignoreY the heading stays level. Purely vertical movement then gives a zero
            // vector, which keeps the previous target.
            if (m_ignoreY) {
                direction.y = 0;
            }
            if (direction != Vector3.zero) {
                _targetRotation = Quaternion.LookRotation(direction);
            }
            _lastPosition = transform.localPosition;
        }

        // Example: with m_turnSpeed 90 at 60 fps, each frame turns at most 1.5 degrees.
        if (transform.localRotation != _targetRotation) {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, _targetRotation, m_turnSpeed * Time.deltaTime);
        }
    }
}
