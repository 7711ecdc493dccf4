/*
 * Plays a one-time eating reaction when a Treat hits this object. Start waits two frames, picks
 * one of three voice-line groups at random and preloads that group's clip for each pup selector
 * whose index is inside GlobalSettings.activePups. On the first Treat collision it disables every
 * LookAtTransform, stops the inactivity signaller, consumes the treat, disables dragging, triggers
 * each valid pup's Eat animation with its preloaded line, and plays the shared consume sound.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof(Collider) )]
public class ConsumeTreatOnCollision : MonoBehaviour 
{
    /// <summary>
    /// Set on the first treat collision and never cleared, so the reaction runs at most once for
    /// this component.
    /// </summary>
    private bool _alreadyTriggered = false;
    /// <summary>
    /// Row of CONSUME chosen once in Start and reused on collision, so the line played is the one
    /// that was preloaded.
    /// </summary>
    private int _consumeIndex = 0;

    public SelectAndDrag m_selectAndDrag;

    public PupModelSelector[] m_pupModelSelectors;

    public bool m_playSoundOnConsume = false;
    public AudioClip m_consumeAudioClip;
    public SoundFXPlayer m_soundFXPlayer;

    public InactiveSignaler m_inactiveSignaller;

    /// <summary>
    /// Rows are voice-line groups; within a row the entry is picked by the integer value of a Pup,
    /// and each row holds nine entries.
    /// </summary>
    public static string[][] CONSUME = new string[][]
    {
        //0 - Yummy Yummy (1, 2, 3)
        new string[] { "Chase/chase_80_16", "Everest/everest_80_16", "Marshall/marshall_80_16", "Rocky/rocky_80_16", "Rubble/rubble_80_16", "Skye/skye_80_16", "Zuma/zuma_80_16", "Chase/chase_80_16", "Marshall/marshall_80_16"  },
        //1 - Yummy Yummy (Hungry)
        new string[] { "Chase/chase_80_18", "Everest/everest_80_18", "Marshall/marshall_80_18", "Rocky/rocky_80_18", "Rubble/rubble_80_18", "Skye/skye_80_18", "Zuma/zuma_80_18", "Chase/chase_80_18", "Marshall/marshall_80_18" },
        //2 - Delicious
        new string[] { "Chase/chase_80_19", "Everest/everest_80_19", "Marshall/marshall_80_19", "Rocky/rocky_80_19", "Rubble/rubble_80_19", "Skye/skye_80_19", "Zuma/zuma_80_19", "Chase/chase_80_19", "Marshall/marshall_80_19" } 
    };

    IEnumerator Start()
    {
        // Wait a few frames until we know GlobalSettings is populated
        yield return null;
        yield return null;

        // Integer Random.Range excludes the upper bound, so this yields 0, 1 or 2.
        _consumeIndex = UnityEngine.Random.Range( 0, CONSUME.Length );

        string clipName = string.Empty;

        foreach ( PupModelSelector modelSelector in m_pupModelSelectors )
        {
            if ( modelSelector.m_globalPupIndex >= 0 && modelSelector.m_globalPupIndex < GlobalSettings.activePups.Length )
            {
                Pup pup = GlobalSettings.activePups[ modelSelector.m_globalPupIndex ];

                if ( m_playSoundOnConsume && m_soundFXPlayer != null )
                {
                    // The same string is used as the load path and as the key later passed to
                    // GetClip.
                    clipName = CONSUME[ _consumeIndex ][ (int)pup ];
                    m_soundFXPlayer.LoadAudioClipLocalizable( clipName, clipName, 1.0f );
                }
            }
        }
    }

    void OnCollisionEnter( Collision collision )
    {
        // Only collisions whose other transform carries a Treat component start the reaction.
        Treat treat = collision.transform.GetComponent<Treat>();
        
        if ( treat != null && !_alreadyTriggered )
        {
            // Added this to stop some weird behavior when a treat is eaten.
            LookAtTransform[] lookAtTransforms = GameObject.FindObjectsOfType<LookAtTransform>();
            foreach (LookAtTransform lookAt in lookAtTransforms)
            {
                lookAt.enabled = false;
            }

           if ( m_inactiveSignaller != null )
            {
                m_inactiveSignaller.Running = false;
            }
            // Once set, every later treat collision is ignored.
            _alreadyTriggered = true;
            treat.Consume();
            
            if ( m_selectAndDrag != null )
            {
                m_selectAndDrag.enabled = false;
            }

            foreach ( PupModelSelector modelSelector in m_pupModelSelectors )
            {
                // Same bounds check as Start, so only selectors whose clips were preloaded play a
                // line.
                if ( modelSelector.m_globalPupIndex >= 0 && modelSelector.m_globalPupIndex < GlobalSettings.activePups.Length )
                {
                    Animator pupAnimator = modelSelector.GetComponentInChildren<Animator>();
                    if ( pupAnimator != null )
                    {
                        pupAnimator.SetTrigger( "Eat" );
                    }
                    Pup pup = GlobalSettings.activePups[ modelSelector.m_globalPupIndex ];
                    if ( m_playSoundOnConsume && m_soundFXPlayer != null )
                    {
                        // Play the consume sound
                        m_soundFXPlayer.PlaySoundFXOneShot( m_soundFXPlayer.GetClip( CONSUME[ _consumeIndex ][ (int)pup ] ), 1.0f );
                    }
                }
            }
            if ( m_soundFXPlayer != null )
            {
                // Plays whether or not m_playSoundOnConsume is set, once per reaction, at a lower
                // volume than the voice lines.
                m_soundFXPlayer.PlaySoundFXOneShot(m_consumeAudioClip, 0.4f);
            }
        }
    }
}
