/*
 * Plays a list of clips in order, waits, and wraps that in a Repeat behind an initial delay. The
 * whole sequence is built with action chain pieces in Awake. It is run on Start when auto-play is
 * set, or whenever Play is called. Each run's handle is handed to a Disposer component on the same
 * object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class SoundRepeater : MonoBehaviour
{
    public AudioClip[] m_audioClips;
    public AudioSource m_audioSource;
    public float m_initDelay;
    public float m_repeatDelay;
    public int m_numTimesToRepeat = -1;
    public bool m_autoPlay;
    
    protected ActionChain _actionChain;
    protected Disposer _disposer;
    protected Sequence _sequence;

    void Awake()
    {
        _actionChain = this.gameObject.AddComponent<ActionChain>();
        _disposer = this.gameObject.AddComponent<Disposer>();

        // If no source is assigned, the object's own AudioSource is used.
        if (m_audioSource == null)
        {
            m_audioSource = this.gameObject.GetComponent<AudioSource>();
        }

        // Do clip first here, then delay
        List<IAction> iList = new List<IAction>();
        // The sequence is built once, so clip or delay changes made after Awake have no effect.
        for (int i = 0; i < m_audioClips.Length; i++)
            iList.Add(new PlaySound(m_audioSource, m_audioClips[i]));

        iList.Add(new Delay(m_repeatDelay));

        _sequence = new Sequence(
            new Delay(m_initDelay),
            new Repeat(new Sequence(iList.ToArray()))
			);        
    }

    void Start()
    {
        if (m_autoPlay)
        {
            // run the repeating sequence and add it to the disposer
            _disposer.add(_actionChain.run(_sequence));
        }
    }

    public void Play()
    {
        // Every call runs the same sequence object again and adds another handle to the disposer.
        _disposer.add(_actionChain.run(_sequence));
    }
}
