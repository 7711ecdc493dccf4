using com.bravavel.util;
using UnityEngine;

/// <summary>
/// Calls m_playAndComplete.Play when the mecanim emitter signals, once when m_oneShot is set.
/// </summary>
public class PlayOnMecanimSignal : MonoBehaviour
{

    /// <summary>
    /// The m_emitter.
    /// </summary>
    public EmitSignalOnMecanimTag m_emitter;

    /// <summary>
    /// The m_play and complete.
    /// </summary>
    public PlayAndComplete m_playAndComplete;

    public bool m_oneShot = true;

    /// <summary>
    /// The _disposer.
    /// </summary>
    private Disposer _disposer;

    /// <summary>
    /// The awake.
    /// </summary>
    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
    }

    /// <summary>
    /// The on enable.
    /// </summary>
    void OnEnable()
    {
        // Connected on enable and disposed on disable, so a disabled component never reacts.
        _disposer.connect(m_emitter.MecanimSignal, Play);
    }

    /// <summary>
    /// The on disable.
    /// </summary>
    void OnDisable()
    {
        _disposer.dispose();
    }

    /// <summary>
    /// The play.
    /// </summary>
    void Play()
    {
        m_playAndComplete.Play();
        if (m_oneShot)
        {
            // Disabling triggers OnDisable, which disconnects the listener.
            this.enabled = false;
        }
    }
}
