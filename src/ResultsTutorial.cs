/*
 * Narrates a results screen in stages that chain into each other. Play plays a random intro line;
 * after that, EarnedSection, UnearnedSection and DragSection each start the next stage from the
 * end of their own chain, or call it directly when they have nothing to show. Earned rewards that
 * are not yet congratulated get a chime, a pulse on locked rewards and a random earned line, and
 * their congratulated state is written to GlobalSettings. Locked rewards then pulse during the
 * unearned line, and the last stage demonstrates a drag with the tutorial hand before completing.
 * Clicking a reward selector or picking up an item ends the tutorial early through CompleteEarly.
 */
using UnityEngine;
using System.Linq;

public class ResultsTutorial : PlayAndComplete
{
    private const string UNEARNED_REWARD = "Ryder/ryder_80_4";
	private const string SINGLEPUP_DRAG = "Ryder/ryder_80_11";
    private const string MULTIPUP_DRAG = "Ryder/ryder_80_14";

    /// <summary>
    /// Each draw picks one entry uniformly, because the int overload of Random.Range excludes its
    /// upper bound: for a length of 2 the index is 0 or 1.
    /// </summary>
    private static string[] INTRO_POOL = new string[] { "Ryder/ryder_80_1", "Ryder/ryder_80_3" };
    private static string[] EARNED_POOL = new string[] { "Ryder/ryder_80_2", "Ryder/ryder_80_20" };
	
	private bool _isPlaying = false;
	
	public SoundFXPlayer m_soundFXPlayer;
	
	public TutorialHand m_tutorialHand;
	
	public Transform m_dragStartPosition;
	public Transform m_dragEndPosition;
	
	public SelectAndDrag m_selectAndDrag;
	
	public AudioClip m_awardChime;
	
	protected com.bravavel.ActionChain.ActionChain _chain;
    protected com.bravavel.util.Disposer _disposer;

    private void Awake()
    {
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

        foreach (string s in INTRO_POOL)
        {
            m_soundFXPlayer.LoadAudioClipLocalizable(s, s, 1.0f);
        }

        foreach (string s in EARNED_POOL)
        {
            m_soundFXPlayer.LoadAudioClipLocalizable(s, s, 1.0f);
        }
        
        m_soundFXPlayer.LoadAudioClipLocalizable(UNEARNED_REWARD, UNEARNED_REWARD, 1.0f);
        m_soundFXPlayer.LoadAudioClipLocalizable(SINGLEPUP_DRAG, SINGLEPUP_DRAG, 1.0f);
        m_soundFXPlayer.LoadAudioClipLocalizable(MULTIPUP_DRAG, MULTIPUP_DRAG, 1.0f);
    }
	
	public override void Play() {
		_isPlaying = true;
		
		// Every reward selector present when Play runs gets connected, so clicking any of them
		// cuts the narration short.
		var rrss = FindObjectsOfType<RescueRewardSelector>().ToList();
		foreach(var rs in rrss) {
			_disposer.connect(rs.ClickedSignal, CompleteEarly);
		}
		
		_disposer.connect(m_selectAndDrag.SelectedSignal, CompleteEarly);
				
		string line = INTRO_POOL[Random.Range(0, INTRO_POOL.Length)];
		
		_disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
			new com.bravavel.ActionChain.PlaySound(m_soundFXPlayer.m_audioSource, m_soundFXPlayer.GetClip(line), 1.0f, false),
			new com.bravavel.ActionChain.CallFunction(EarnedSection)
		)));
	}
	
	private void EarnedSection() {
		// A reward counts as earned when CurrentRewardEarned is true and it has not yet been
		// congratulated. The query is lazy, so each Count() and foreach below runs
		// FindObjectsOfType and the filter again.
		var earned = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rs=> { var eb = rs.CurrentRewardEarned; return eb == true && eb != null && rs.CurrentRewardCongratulated == false; });
		
		Debug.Log("Found " + earned.Count() + "rewards");
		
		// Player earned rewards
        if (earned.Count() > 0)
        {
			foreach(var e in earned) {
				Debug.Log("Earned: " + e.CurrentRewardEarned + "Congradulated: " + e.CurrentRewardCongratulated);
			}

            string currentLine = EARNED_POOL[Random.Range(0, EARNED_POOL.Length)];

            // The chime plays immediately, the chain waits for its length, then the earned line
            // plays, and UnearnedSection follows.
            _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                new com.bravavel.ActionChain.CallFunction(()=>{
                    m_soundFXPlayer.PlaySoundFXOneShot(m_awardChime, 0.5f);
                    var stillLocked = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rs=> { var eb = rs.CurrentRewardEarned; return eb == false && eb != null; }).Select(rs => rs.GetComponent<ImagePulse>());
						
					if(stillLocked.Count() > 0) {
						foreach(var s in stillLocked) {
							s.Pulse();
						}
					}
				}),
                new com.bravavel.ActionChain.Delay(m_awardChime.length),
                new com.bravavel.ActionChain.PlaySound(m_soundFXPlayer.m_audioSource, m_soundFXPlayer.GetClip(currentLine), 1.0f, false),
                new com.bravavel.ActionChain.CallFunction(UnearnedSection)
            )));

			// This loop runs right after the chain is started, not after it ends, so the
			// congratulated state is stored even if the player cuts the narration short. The value
			// stored is the selector's CurrentRewardEarned, keyed by the reward at its
			// m_globalRewardIndex.
			foreach(var e in earned) {
				GlobalSettings.rewardCongratulatedState[GlobalSettings.activeRewards[e.m_globalRewardIndex]] = e.CurrentRewardEarned;
			}

        } else {
			UnearnedSection();
		}
	}
	
	private void UnearnedSection() {
		// Locked rewards are those whose CurrentRewardEarned is false; each one is mapped to the
		// ImagePulse on its object.
		var unearnedRewards = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rs=> { var eb = rs.CurrentRewardEarned; return eb == false && eb != null; }).Select(rs => rs.GetComponent<ImagePulse>());
		
		if(unearnedRewards.Count() > 0) {
			_disposer.add(_chain.run(
                new com.bravavel.ActionChain.Parallel(
				new com.bravavel.ActionChain.Sequence( 
					new com.bravavel.ActionChain.PlaySound(m_soundFXPlayer.m_audioSource, m_soundFXPlayer.GetClip(UNEARNED_REWARD), 1.0f, false),
					new com.bravavel.ActionChain.CallFunction(DragSection)
				),
				new com.bravavel.ActionChain.CallFunction(()=>{
						foreach(var r in unearnedRewards) {
									r.Pulse();
								}
					})
            )));
		}
        else
        {
            DragSection();
        }
	}
	
	private void DragSection() {
		string ryderDrag = string.Empty;
		if (GlobalSettings.activePups.Length == 1) {
			ryderDrag = SINGLEPUP_DRAG;
		} else {
			ryderDrag = MULTIPUP_DRAG;
		}

		// Places the hand at the start point now and converts the end point once, as the
		// demonstration's fixed target.
		SpaceTransform.WorldToViewport(m_tutorialHand.GetComponent<RectTransform>(), m_dragStartPosition.position, null);
		Vector2 endingPosition = SpaceTransform.WorldToViewportCoord(m_dragEndPosition.gameObject);
		
		_disposer.add(_chain.run(
				new com.bravavel.ActionChain.Parallel(
			new com.bravavel.ActionChain.PlaySound(m_soundFXPlayer.m_audioSource, m_soundFXPlayer.GetClip(ryderDrag), 1.0f, false),
			new com.bravavel.ActionChain.Sequence(
				new com.bravavel.ActionChain.CallFunction(()=>{
				m_tutorialHand.Show(false);
			}),
			new com.bravavel.ActionChain.Delay(m_tutorialHand.fadeDuration),
			new com.bravavel.ActionChain.CallFunction(m_tutorialHand.MouseDown),
			new com.bravavel.ActionChain.Delay(m_tutorialHand.clickDuration + 1),
			
			new com.bravavel.ActionChain.MoveRect(m_tutorialHand.gameObject, endingPosition.x, endingPosition.y, 1),
			
			new com.bravavel.ActionChain.CallFunction(m_tutorialHand.MouseUp),
			new com.bravavel.ActionChain.Delay(m_tutorialHand.clickDuration),
			new com.bravavel.ActionChain.CallFunction(m_tutorialHand.Hide),
			new com.bravavel.ActionChain.Delay(m_tutorialHand.fadeDuration),
			new com.bravavel.ActionChain.CallFunction(()=>{ _isPlaying=false; }),
			new com.bravavel.ActionChain.CallFunction(Complete)))
		));
		
	}
	
	private void CompleteEarly()
	{

		if(_isPlaying) {		

			// Every selector not yet congratulated has its current earned state stored. Ending
			// early therefore leaves the same record the earned stage writes, with false stored
			// for locked rewards.
			var unearnedRewards = FindObjectsOfType<RescueRewardSelector>().ToList().Where(rs=> { return !rs.CurrentRewardCongratulated; });

			foreach (var e in unearnedRewards) {
				GlobalSettings.rewardCongratulatedState[GlobalSettings.activeRewards[e.m_globalRewardIndex]] = e.CurrentRewardEarned;
			}

			_chain.stopAll();
            // Disposing also drops the signal connections made in Play; a later Play connects them
            // again.
            _disposer.dispose();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
	
	
}
