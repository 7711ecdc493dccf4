/*
 * Wanders the object in local space inside the box between m_minimums and m_maximums, at about
 * m_speed units per second. Each frame past the wait time with no tween running, it either waits
 * m_waitTime seconds (chance m_waitChance) or starts a LeanTween move. That move is either a curve
 * through three random points or a straight line to one. The tween's completion callback clears
 * _tween so the next decision can happen. A trigger on m_cancelEmitter cancels the current move
 * and disables the component.
 */
using UnityEngine;
using com.bravavel.util;

public class RandomMove : MonoBehaviour {

    public Vector3 m_minimums;
    public Vector3 m_maximums;

    public float m_speed = 0.5f;

    public bool m_curve = true;

    public float m_waitChance = 0.25f;
    public float m_waitTime   = 0.75f;

    public OnTriggerEnterEmitSignal m_cancelEmitter;

    private SignalConnection   _signalConnection;

    private float _waitTime;
    private LTDescr _tween;

    /// <summary>
    /// The cancel connection is made in OnEnable and disposed in OnDisable, so re-enabling makes it
    /// again.
    /// </summary>
    void OnEnable() {
        _signalConnection = m_cancelEmitter.OnTriggerSignal.connect(Cancel);
    }

    void OnDisable() {
        _signalConnection.dispose();
    }

	void Update () {
        if (_waitTime < Time.time) {
            if (_tween == null) {
                // With m_waitChance 0.25, roughly one decision in four is a pause instead of a
                // move.
                if (Random.Range(0.0f, 1.0f) <= m_waitChance) {
                    _waitTime = Time.time + m_waitTime;
                }
                else {
                    if (m_curve) {
                        Vector3[] positions = new Vector3[] {
                            transform.localPosition,
                            GenerateRandomLocation(),
                            GenerateRandomLocation(),
                            GenerateRandomLocation()
                        };

                        // Duration is the sum of the straight-line legs divided by speed: legs of
                        // 1, 2 and 1 units at speed 0.5 give 8 s.
                        float totalDistance = Vector3.Distance(positions[0], positions[1]);
                        totalDistance += Vector3.Distance(positions[1], positions[2]);
                        totalDistance += Vector3.Distance(positions[2], positions[3]);

                        _tween = LeanTween.moveLocal(gameObject, positions, totalDistance/m_speed).setOnComplete(() => {
                            _tween = null;
                        });
                    }
                    else {
                        Vector3 targetPosition = GenerateRandomLocation();

                        // The distance is measured in local space, where the tween moves.
                        _tween = LeanTween.moveLocal(gameObject, targetPosition, Vector3.Distance(transform.localPosition, targetPosition)/m_speed).setOnComplete(() => {
                            _tween = null;
                        });
                    }
                }
            }
            else if (_tween.onComplete == null) {
                Debug.Log("Resetting Tween");
                _tween = null;
            }
        }
	}

    private Vector3 GenerateRandomLocation() {
        // Each axis is drawn independently between its own minimum and maximum.
        return new Vector3(Random.Range(m_minimums.x, m_maximums.x), Random.Range(m_minimums.y, m_maximums.y), Random.Range(m_minimums.z, m_maximums.z));
    }

    private void Cancel(Collider c) {
        if (_tween != null) {
            _tween.cancel();
        }
        // Disabling also runs OnDisable, which disposes the cancel connection.
        enabled = false;
    }
}
