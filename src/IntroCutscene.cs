/*
 * Runs a voiced intro cutscene as one action chain. Awake reuses or adds Disposer and ActionChain
 * components and preloads five narrator clips plus one randomly chosen pup clip. Play shows the
 * rewards button, plays the clips in order while highlighting the map and pulsing the rewards
 * button at set points, ends the talking animation and calls Complete. Stop clears the talking
 * flag, hides the tutorial hand and stops all chains before the base Stop.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class IntroCutscene : PlayAndComplete
{
    // Audio Clips
    private const string INTRO1 = "Ryder/ryder_2_1";
    private const string MAP_INTRO = "Ryder/ryder_2_3";
    private const string REWARDS_INTRO = "Ryder/ryder_2_4";
    private const string INTRO2 = "Ryder/ryder_2_5";
    private const string INTRO3 = "Ryder/ryder_2_6";

    private static string[] YIP_YIP_VO = new string[]{
                "Chase/chase_2_2",
            "Everest/everest_2_2",
            "Marshall/marshall_2_2",
            "Rocky/rocky_2_2",
            "Rubble/rubble_2_2",
            "Skye/skye_2_2",
            "Zuma/zuma_2_2"
      };
    public Animator[] m_pups;
    public SoundFXPlayer m_soundFx;
    public AudioSource m_ryderAudioSource;
    public GameObject m_rewardsBtn;
    public TutorialHand m_tutorialHand;
    public Animator m_ryderAnimator;
    public ParticleSystem m_mapParticleHighlight;

    protected Disposer _disposer;
    protected ActionChain _chain;

    protected string _yipClip;
    protected int _yipPupIndex;

    public GameObject m_RewardSubScene;


    void Awake()
    {
        _disposer = gameObject.GetComponent<Disposer>();
        // Existing components are reused, so a second copy is not added when one is already on the
        // object.
        if( !_disposer )
            _disposer = gameObject.AddComponent<Disposer>();

        _chain = gameObject.GetComponent<ActionChain>();
        if( !_chain )
            _chain = gameObject.AddComponent<ActionChain>();

        // Preload Audio Clips
        m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(MAP_INTRO, MAP_INTRO, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(REWARDS_INTRO, REWARDS_INTRO, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(INTRO3, INTRO3, 1.0f);

        // Integer Random.Range excludes the upper bound, giving an index from 0 to 6.
        _yipPupIndex = Random.Range(0, YIP_YIP_VO.Length);
        _yipClip = YIP_YIP_VO[_yipPupIndex];
        m_soundFx.LoadAudioClipLocalizable(_yipClip, _yipClip, 1.0f);
    }

    public override void Play()
    {
        m_ryderAnimator.SetBool("Talking", true);

        // Every GetClip call here runs while the Sequence is built, so the clips loaded in Awake
        // must be available before Play. The map is highlighted 0.2 seconds into the map line and
        // again with the last line; the rewards pulse starts with the rewards line.
        _disposer.add(_chain.run(
            new Sequence(
                new Delay( 0.1f ),
                new CallFunction(() =>
                    {
                        m_rewardsBtn.SetActive(true);
                    }),
                
                new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(INTRO1), 1f ),
                new Parallel(
                    new CallFunction( ()=>{ } ),
                    new PlaySound( m_soundFx.m_audioSource, m_soundFx.GetClip(_yipClip), 1f )
                ),
                new Parallel( 
                    new CallFunction( () => {} ),
                    new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(MAP_INTRO), 1f ),
                    new Sequence( 
                        new Delay( 0.2f ),
                        new CallFunction( HighlightMap )
                    )
                ),
                new Parallel(
                    new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(REWARDS_INTRO), 1.0f ),
                    new CallFunction( HighlightRewards )
                ),
                new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(INTRO2), 1f ),
                new Parallel(
                    new PlaySound( m_ryderAudioSource, m_soundFx.GetClip(INTRO3), 1f ),
                    new CallFunction( HighlightMap )
                ),
                new CallFunction(
                    ()=>
                    {
                        m_ryderAnimator.SetBool("Talking", false);
                    }),
                    
                new CallFunction( Complete )            
            )
        ));
    }

    /// <summary>
    /// Starts its own chain, separate from Play's, that plays the map particles now and again two
    /// seconds later; Play calls it twice.
    /// </summary>
    public void HighlightMap()
    {
        _disposer.add(_chain.run(
            new Sequence(
                new CallFunction( () => { m_mapParticleHighlight.Play(); } ),
                new Delay( 2.0f ),
                new CallFunction( () => { m_mapParticleHighlight.Play(); } )
            )
        ));
    }

    public void HighlightRewards()
    {
        // Needs an ImagePulse on the rewards button, which Play has already activated by this
        // point.
        m_rewardsBtn.GetComponent<ImagePulse>().Pulse();
    }

    public override void Stop(bool triggerComplete)
    {
        m_ryderAnimator.SetBool("Talking", false);
        m_tutorialHand.Hide(false);
        // Halts the chains run by this component, including Play's sequence and any HighlightMap
        // chains.
        _chain.stopAll();
        base.Stop(triggerComplete);
    }
}
