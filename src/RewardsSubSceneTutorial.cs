/*
 * Narrates the rewards screen. The first Play plays two intro lines, a navigation line with both
 * arrows pulsing, a tap line with the active rewards pulsing, and a collect line; each later Play
 * plays only the returning line. Both paths clear _playing and call Complete at the end. A section
 * change, closing the screen or a reward click ends the narration early. All lines play on
 * m_RyderSource, while their clips are loaded and fetched through m_soundFx.
 */
using UnityEngine;
using System.Linq;

public class RewardsSubSceneTutorial : PlayAndComplete
{
	
	private const string INTRO1 = "Ryder/ryder_82_3";
	private const string INTRO2 = "Ryder/ryder_82_4";
	private const string NAV = "Ryder/ryder_82_5";
	private const string TAP = "Ryder/ryder_82_6";
	private const string COLLECT = "Ryder/ryder_82_7";
	private const string RETURNING = "Ryder/ryder_82_10";
	
	/// <summary>
	/// Set at the very start of the first run, so even an interrupted first run switches every
	/// later Play to the short returning line.
	/// </summary>
	private bool _hasRun = false;
	
	public SoundFXPlayer m_soundFx;
	public AudioSource m_RyderSource;
	public TutorialHand m_tutorialHand;
	public RewardsSubScene m_rewardsSubScene;
	public ImagePulse m_leftArrow;
	public ImagePulse m_rightArrow;
	public RescueRewardSelector[] m_rescueRewardSelectors;

    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
	
    private bool _playing;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        
        m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(INTRO2, INTRO2, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(NAV, NAV, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(COLLECT, COLLECT, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(RETURNING, RETURNING, 1.0f);

        _disposer.connect(m_rewardsSubScene.SectionChangedSignal, CompleteEarly);
        _disposer.connect(m_rewardsSubScene.ClosedSignal, CompleteEarly);
        foreach (var rrs in m_rescueRewardSelectors)
        {
            _disposer.connect(rrs.ClickedSignal, CompleteEarly);
        }
    }
	
	public override void Play() {
        // Set on both paths, because CompleteEarly only acts while it is true.
        _playing = true;

        if (!_hasRun)
        {
		    _hasRun = true;
            // Nested steps run one after another: the navigation pair finishes before the tap pair
            // starts, and the collect line plays after both.
            _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
				new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(INTRO1), 1.0f, false),
                new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(INTRO2), 1.0f, false),
				new com.bravavel.ActionChain.Sequence( 
					new com.bravavel.ActionChain.Parallel(
					    new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(NAV), 1.0f, false),
                        new com.bravavel.ActionChain.CallFunction(()=>{
							m_leftArrow.Pulse();
							m_rightArrow.Pulse();
						})
                    ),
				    new com.bravavel.ActionChain.Parallel(
                        new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(TAP), 1.0f, false),
                        new com.bravavel.ActionChain.CallFunction(()=> 
						{
							PulseRewards();
						})
                    )
                ),
                new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(COLLECT), 1.0f, false),
                new com.bravavel.ActionChain.CallFunction(()=> { _playing = false; }),
                new com.bravavel.ActionChain.CallFunction(Complete)
            )));
        }
        else
        {
            _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                new com.bravavel.ActionChain.PlaySound(m_RyderSource, m_soundFx.GetClip(RETURNING), 1.0f, false),
                new com.bravavel.ActionChain.CallFunction(()=> { _playing = false; }),
                new com.bravavel.ActionChain.CallFunction(Complete)
            )));
        }
	}
	
	private void CompleteEarly()
	{
		// Stops the chain but keeps the signal connections, so later interactions still reach this
		// method; they do nothing until the next Play.
		if(_playing) {
			_playing = false;
            _chain.stopAll();
			m_tutorialHand.Hide(false);			
			Complete();
		}
	}

	private void PulseRewards()
	{
		// A selector qualifies when its slot in GlobalSettings.activeRewards is not None, so empty
		// reward slots are not pulsed; each qualifying selector needs an ImagePulse on its object.
		var pulsableRewards = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rrs=> { return GlobalSettings.activeRewards[rrs.m_globalRewardIndex] != RescueRewards.None;});
					
		if(pulsableRewards.Count() > 0) {
			foreach(var r in pulsableRewards) {
				r.GetComponent<ImagePulse>().Pulse();
			}
		}
	}
}
