/*
 * Plays a drag demonstration prompt. If no clip is already playing, Play picks a voice line by pup
 * count and puts the tutorial hand at the drag start. It then runs the clip alongside a hand
 * sequence that presses, moves to the drag end, releases, hides and completes. Picking up an item
 * through SelectAndDrag calls CompleteEarly, which stops the chain and disposes the connections
 * only while _isPlaying is true.
 */
using UnityEngine;

public class ResultsInactiveTutorial : PlayAndComplete
{
	private const string SINGLEPUP_DRAG = "Ryder/ryder_80_11";
    private const string MULTIPUP_DRAG = "Ryder/ryder_80_14";
	
	private bool _isPlaying = false;
	
	public SoundFXPlayer m_soundFXPlayer;
	
	public TutorialHand m_tutorialHand;
	
	public Transform m_dragStartPosition;
	public Transform m_dragEndPosition;
	
	public SelectAndDrag m_selectAndDrag;
	
	protected com.bravavel.ActionChain.ActionChain _chain;
    protected com.bravavel.util.Disposer _disposer;

    private void Awake()
    {
        _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
        _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

        m_soundFXPlayer.LoadAudioClipLocalizable(SINGLEPUP_DRAG, SINGLEPUP_DRAG, 1.0f);
        m_soundFXPlayer.LoadAudioClipLocalizable(MULTIPUP_DRAG, MULTIPUP_DRAG, 1.0f);
    }
	
	public override void Play() {
		// If the audio source is busy, the demonstration is skipped and Complete is called at
		// once, so this prompt does not start over another clip.
		if(!m_soundFXPlayer.m_audioSource.isPlaying) {
			_isPlaying = true;
			// Picking up the treat cuts the demonstration short.
			_disposer.connect(m_selectAndDrag.SelectedSignal, CompleteEarly);

			string ryderDrag = string.Empty;
			// Exactly one active pup selects the single-pup line; zero or several select the
			// multi-pup line.
			if (GlobalSettings.activePups.Length == 1) {
                ryderDrag = SINGLEPUP_DRAG;
            } else {
				ryderDrag = MULTIPUP_DRAG;
			}

			// Snaps the hand onto the start point before the chain runs. The end point is
			// converted once here, so the move targets where the end object was when Play ran.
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
		} else {
			Complete();
		}		
	}
	
	private void CompleteEarly()
	{
		if(_isPlaying) {
			_chain.stopAll();
            // Disposing also removes the SelectedSignal connection made in Play, so each later
            // Play has to connect it again.
            _disposer.dispose();
			m_tutorialHand.Hide(false);
			Complete();
		}
	}
	
	
}
