/*
 * Counts trigger entries across all linked emitters and plays the step on every m_interval-th
 * entry. The count resets to zero whenever the component is enabled.
 */
using UnityEngine;
using com.bravavel.util;

public class PlayOnCumulativeTriggerEnterCount : MonoBehaviour {

    public OnTriggerEnterEmitSignal[] m_emitters;

    public PlayAndComplete m_playAndComplete;

    public int m_interval = 8;

    private int      _enterCount;
    private Disposer _disposer;

    void Awake() {
        _disposer = gameObject.AddComponent<Disposer>();
        foreach (OnTriggerEnterEmitSignal emitter in m_emitters) {
            _disposer.connect<Collider>(emitter.OnTriggerSignal, IncrementEnter);
        }
    }

    void OnEnable() {
        _enterCount = 0;
    }

    private void IncrementEnter(Collider c) {
        // With m_interval 8 the count wraps from 7 to 0 on the eighth entry, and that entry plays.
        // An interval of zero throws on the modulo.
        _enterCount++;
        _enterCount %= m_interval;
        if (_enterCount == 0) {
            m_playAndComplete.Play();
        }
    }
}
