/*
 * Runs a shorter narrator cutscene. Awake adds Disposer and ActionChain components, preloads two
 * narrator clips and one randomly picked pup follow-up line, and stops the cutscene without
 * completing when the rewards sub-scene opens. Play shows the rewards button, plays the intro
 * line, starts the map particles, plays the map line, ends the talking animation, plays the
 * follow-up line on the effects source and then calls Complete.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SubsequentCutscene : PlayAndComplete {
    // Audio Clips
    private const string INTRO = "Ryder/ryder_3_1";
    private const string MAP_INTRO = "Ryder/ryder_3_2";

    private static string[] FOLLOWUP_SOUNDS = new string[] { 
        "Chase/chase_3_3",
        "Everest/everest_3_3",
        "Marshall/marshall_3_3",
        "Rocky/rocky_3_3",
        "Rubble/rubble_3_3",
        "Skye/skye_3_3",
        "Zuma/zuma_3_3"
    };

    public SoundFXPlayer m_soundFx;
    public AudioSource m_ryderAudioSource;
    public Animator m_ryderAnimator;
    public RewardsSubScene m_rewardsSubScene;
    public ParticleSystem m_mapParticleHighlight;
    public GameObject m_rewardsBtn;

    protected Disposer _disposer;
    protected ActionChain _chain;

    protected string _followupSound;
    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        // Preload Audio Clips
        m_soundFx.LoadAudioClipLocalizable(INTRO, INTRO, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(MAP_INTRO, MAP_INTRO, 1.0f);
        // Integer Random.Range excludes the upper bound, so any of the seven lines can be chosen.
        _followupSound = FOLLOWUP_SOUNDS[Random.Range(0, FOLLOWUP_SOUNDS.Length)];
        m_soundFx.LoadAudioClipLocalizable(_followupSound, _followupSound, 1.0f);
        
        // Opening rewards mid-cutscene calls Stop with false for triggerComplete, halting the
        // chain.
        _disposer.connect(m_rewardsSubScene.OpenedSignal, ()=>{ 
                Stop(false); });
    }

    public override void Play()
    {
        m_ryderAnimator.SetBool("Talking", true);

        // Clip lookups run when the Sequence is built, so Awake's preloads must already be in
        // place.
        _disposer.add(_chain.run(
                new Sequence(
                    new CallFunction( ()=>{m_rewardsBtn.SetActive(true); } ),
                    new PlaySound(m_ryderAudioSource, m_soundFx.GetClip(INTRO), 1.0f),
                    new CallFunction(HighlightMap),
                    new PlaySound(m_ryderAudioSource, m_soundFx.GetClip(MAP_INTRO), 1.0f),
                    new CallFunction(() =>
                        {
                            // Talking ends before the follow-up line because that line plays on
                            // the effects source, not the narrator's.
                            m_ryderAnimator.SetBool("Talking", false);
                        }),
                    new PlaySound( m_soundFx.m_audioSource, m_soundFx.GetClip(_followupSound), 1.0f),
                    new CallFunction(Complete)            
                )
            )
        );
    }
        
    public void HighlightMap()
    {
        m_mapParticleHighlight.Play();
    }

    public override void Stop(bool triggerComplete)
    {
        m_ryderAnimator.SetBool("Talking", false);
        // Halts the running sequence before the base Stop.
        _chain.stopAll();
        base.Stop(triggerComplete);
    }
}
