/*
 * Plays one of three short idle prompts for the rewards screen, chosen at random but never the
 * same as the previous one. The prompts are a line while both arrows pulse, a line while the
 * active rewards pulse, or a line while the tutorial hand taps the close button. Awake connects
 * section changes, closing and reward clicks to CompleteEarly once, and _playing makes those
 * connections act only while a prompt is running. When the audio source is already busy, Play
 * skips the prompt and calls Complete directly.
 */
using UnityEngine;
using System.Linq;

public class RewardsSubSceneInactiveTutorial : PlayAndComplete
{
    /// <summary>
    /// Starts at -1, which matches no prompt index, so the first Play can pick any of the three.
    /// </summary>
    private int _lastPlayed = -1;
	
	private const string NAV = "Ryder/ryder_82_5";
	private const string TAP = "Ryder/ryder_82_6";
    private const string CLOSE = "Ryder/ryder_82_8";
	
	public SoundFXPlayer m_soundFx;
	public TutorialHand m_tutorialHand;
	public RewardsSubScene m_rewardsSubScene;
	public ImagePulse m_leftArrow;
	public ImagePulse m_rightArrow;
    public GameObject m_closeButton;
	public RescueRewardSelector[] m_rescueRewardSelectors;

    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;

    private bool _playing;

    private void Awake()
    {
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        
        m_soundFx.LoadAudioClipLocalizable(TAP, TAP, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(NAV, NAV, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(CLOSE, CLOSE, 1.0f);

        // These connections are made once and are not disposed by this class. That is why
        // CompleteEarly has to ignore them through _playing when no prompt is running.
        _disposer.connect(m_rewardsSubScene.SectionChangedSignal, CompleteEarly);
        _disposer.connect(m_rewardsSubScene.ClosedSignal, CompleteEarly);
        foreach (var rrs in m_rescueRewardSelectors) {
            _disposer.connect(rrs.ClickedSignal, CompleteEarly);
        }
    }
	
	public override void Play() {
        if (!m_soundFx.m_audioSource.isPlaying)
        {
            _playing = true;

            // The int overload yields 0, 1 or 2. The loop redraws until the result differs from
            // the last prompt, so for example after prompt 1 the result is 0 or 2, each equally
            // likely.
            int rand = Random.Range(0, 3);

            while (rand == _lastPlayed)
            {
                rand = Random.Range(0, 3);
            }

            switch (rand)
            {
                case 0:
                    _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                        new com.bravavel.ActionChain.Parallel(
                            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(NAV), 1.0f, false),
                            new com.bravavel.ActionChain.CallFunction(() =>
                            {
                                m_leftArrow.Pulse();
                                m_rightArrow.Pulse();
                            })
                        ),
                        new com.bravavel.ActionChain.CallFunction(() => { _playing = false; }),
                        new com.bravavel.ActionChain.CallFunction(Complete)
                    )));

                    break;

                case 1:
                    _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                        new com.bravavel.ActionChain.Parallel(
                            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(TAP), 1.0f, false),
                            new com.bravavel.ActionChain.CallFunction(()=> 
                            {
                                PulseRewards();
                            })
                        ),
                        new com.bravavel.ActionChain.CallFunction(() => { _playing = false; }),
                        new com.bravavel.ActionChain.CallFunction(Complete)
                    )));

                    break;

                case 2:
                    // Moves the tutorial hand onto the close button before the tap sequence shows
                    // it.
                    SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_closeButton, null);

                    _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                        new com.bravavel.ActionChain.Parallel(
                            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(CLOSE), 1.0f, false),
                            new com.bravavel.ActionChain.Sequence(
					            new com.bravavel.ActionChain.CallFunction(()=>{
						            m_tutorialHand.Show(false);
					            }),
					            new com.bravavel.ActionChain.Delay(m_tutorialHand.fadeDuration),
					            new com.bravavel.ActionChain.CallFunction(m_tutorialHand.MouseDown),
					            new com.bravavel.ActionChain.Delay(m_tutorialHand.clickDuration),
                                new com.bravavel.ActionChain.Delay(0.25f),
					            new com.bravavel.ActionChain.CallFunction(m_tutorialHand.MouseUp),
					            new com.bravavel.ActionChain.Delay(m_tutorialHand.clickDuration),
					            new com.bravavel.ActionChain.CallFunction(m_tutorialHand.Hide)
				            )
                        ),
                        new com.bravavel.ActionChain.CallFunction(() => { _playing = false; }),
                        new com.bravavel.ActionChain.CallFunction(Complete)
                    )));

                    break;
            }

            // Recorded only when a prompt actually starts; a skipped Play leaves the previous
            // choice in place.
            _lastPlayed = rand;
        }
        else {
			Complete();
		}
	}
	
	private void CompleteEarly()
	{
		if(_playing) {
			// Cleared first, so several signals arriving during the same prompt lead to a single
			// Complete.
			_playing = false;
			_chain.stopAll();
			m_tutorialHand.Hide(false);			
			Complete();
		}
	}

	private void PulseRewards()
	{
		// A selector qualifies when its slot in GlobalSettings.activeRewards holds a reward other
		// than None. Each qualifying selector needs an ImagePulse on its object.
		var pulsableRewards = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rrs=> { return GlobalSettings.activeRewards[rrs.m_globalRewardIndex] != RescueRewards.None;});
					
		if(pulsableRewards.Count() > 0) {
			foreach(var r in pulsableRewards) {
				r.GetComponent<ImagePulse>().Pulse();
			}
		}
	}
}
