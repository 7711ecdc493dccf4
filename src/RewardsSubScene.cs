/*
 * Drives a sliding rewards panel that cycles through a fixed number of area sections with left and
 * right arrows. Open plays sounds and starts the frame animation; after a delay it refreshes
 * reward states, reveals the contents and plays a tutorial. Close reverses this and cancels a
 * pending delay. Each arrow click disables the arrows, steps _currentSection, plays that area's
 * voice clip and tweens the container by one m_moveSize. MoveComplete then wraps the index and
 * position before enabling the arrows again. Tutorial completions turn the inactivity signaller
 * on, and inactivity replays a tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class RewardsSubScene : MonoBehaviour
{
    /// <summary>
    /// Resource keys for the area voice clips; each is loaded in Awake under its own key and played
    /// by PlaySectionAudio.
    /// </summary>
    private const string FARM = "Ryder/ryder_10_4";
    private const string BAY = "Ryder/ryder_10_6";
    private const string TUNDRA = "Ryder/ryder_10_5";
    private const string JUNGLE = "Ryder/ryder_10_7";
    
    private const string PUPSTOTHERESCUE = "Ryder/ryder_84_1_alt";
    private const string PUPSTOTHERESCUECOMPLETE = "Ryder/ryder_84_3";

    /// <summary>
    /// Index of the shown area, where 0 to 3 select the area clips; RightButtonClicked wraps it to
    /// 0, and MoveComplete wraps -1 to the last section.
    /// </summary>
    private int _currentSection;
    /// <summary>
    /// The pending delayed OpenComplete call, kept so Close can cancel it.
    /// </summary>
    private LTDescr _delayTween;

    public Animator m_frameAnimator;
    public GameObject m_rewardsButton;
    public GameObject m_backButton;
    public Button m_leftButton;
    public Button m_rightButton;
    public Button m_closeButton;
    public GameObject m_loadingViewContainer;
    public GameObject[] m_areaHeaders;
    public RescueRewardSelector[] m_rescueRewardSelectors;
    public RectTransform m_rewardsContainer;

    public PlayAndComplete m_tutorial;
    public PlayAndComplete m_inactiveTutorial;
    public SoundFXPlayer m_soundFX;
    public InactiveSignaler m_inactiveSignaller;

    public AudioClip m_arrowAudioClip;
    public AudioClip m_openCloseAudioClip;
    public AudioClip m_buttonPressAudioClip;

    /// <summary>
    /// The horizontal distance of one section in the container's anchored units, and the tween time
    /// for one step.
    /// </summary>
    public float m_moveSize = 0.845F;
    public float m_moveTime = 1.0F;
    public int m_numberOfSections = 4;

    public float m_tutorialStartDelay = 2;

    /// <summary>
    /// Only the first Open shows the loading view; later opens show the close button at once.
    /// </summary>
    private bool _firstTime = true;

    private Disposer _disposer;

    /* Signals */

    public Signal SectionChangedSignal = new Signal();
    public Signal OpenedSignal = new Signal();
    public Signal ClosedSignal = new Signal();

    void Awake()
    {
        // Hides rewards, headers and arrows until OpenComplete calls ShowNormalInterface.
        ShowLoadingInterface();

        _disposer = gameObject.AddComponent<Disposer>();

        m_soundFX.LoadAudioClipLocalizable( FARM, FARM, 1.0f );
        m_soundFX.LoadAudioClipLocalizable( BAY, BAY, 1.0f );
        m_soundFX.LoadAudioClipLocalizable( TUNDRA, TUNDRA, 1.0f );
        m_soundFX.LoadAudioClipLocalizable( JUNGLE, JUNGLE, 1.0f );

        m_soundFX.LoadAudioClipLocalizable( PUPSTOTHERESCUE, PUPSTOTHERESCUE, 1.0f );
		m_soundFX.LoadAudioClipLocalizable( PUPSTOTHERESCUECOMPLETE, PUPSTOTHERESCUECOMPLETE, 1.0f );

        // Both the intro tutorial and the idle tutorial turn the inactivity signaller back on when
        // they finish.
        _disposer.connect( m_tutorial.CompletedSignal, TutorialComplete );
        _disposer.connect( m_inactiveSignaller.InactiveSignal, HandleInactivity );

        _disposer.connect( m_inactiveTutorial.CompletedSignal, TutorialComplete );
    }

    IEnumerator Start()
    {
        // The arrows start non-interactive; Open enables them.
        DisableInteraction();

        yield return null;
    }

    public void ShowNormalInterface()
    {
        foreach( RescueRewardSelector rewardButtons in m_rescueRewardSelectors ) {
            rewardButtons.gameObject.SetActive( true );
        }

        foreach( GameObject header in m_areaHeaders ) {
            header.SetActive( true );
        }

        m_leftButton.gameObject.SetActive( true );
        m_rightButton.gameObject.SetActive( true );
        m_closeButton.gameObject.SetActive( true );
		m_loadingViewContainer.SetActive( false );
    }

    /// <summary>
    /// Leaves the loading view as it is; the first Open shows it, and ShowNormalInterface hides it.
    /// </summary>
    public void ShowLoadingInterface()
    {
        foreach( RescueRewardSelector rewardButtons in m_rescueRewardSelectors ) {
            rewardButtons.gameObject.SetActive( false );
        }

        foreach( GameObject header in m_areaHeaders ) {
            header.SetActive( false );
        }

        m_leftButton.gameObject.SetActive( false );
        m_rightButton.gameObject.SetActive( false );
        m_closeButton.gameObject.SetActive( false );
    }

    public void EnableCanvasButtons()
    {
        m_backButton.SetActive( true );
        m_rewardsButton.SetActive( true );
    }

    public void DisableCanvasButtons()
    {
        m_backButton.SetActive( false );
        m_rewardsButton.SetActive( false );
    }

    public void Open()
    {
        if( _firstTime )
        {
            m_loadingViewContainer.SetActive( true );
            _firstTime = false;
        }
        else
        {
            m_closeButton.gameObject.SetActive( true );
        }

        m_soundFX.PlaySoundFXOneShot( m_buttonPressAudioClip, 1.0F );
        m_soundFX.PlaySoundFXOneShot( m_openCloseAudioClip, 0.6F );

        OpenedSignal.emit();

        EnableInteraction();
        m_rewardsButton.SetActive( false );
        m_frameAnimator.Play( "RewardsFrameTransitionIn" );

        // After m_tutorialStartDelay seconds (2 by default), OpenComplete refreshes each reward's
        // status, shows the normal interface and starts the tutorial.
        _delayTween = LeanTween.delayedCall( m_tutorialStartDelay, OpenComplete );
    }

    void OpenComplete() {
        foreach( RescueRewardSelector rewardButton in m_rescueRewardSelectors )
        {
            rewardButton.UpdateRewardStatus();
        }

        ShowNormalInterface();

        m_tutorial.Play();
    }

    void TutorialComplete() {
        m_inactiveSignaller.Running = true;
    }

    public void Close()
    {
        m_soundFX.PlaySoundFXOneShot( m_buttonPressAudioClip, 1.0F );
        m_soundFX.PlaySoundFXOneShot( m_openCloseAudioClip, 0.6F );

        ClosedSignal.emit();

        DisableInteraction();

        // Cancelling stops OpenComplete from running after the panel has closed.
        if( _delayTween != null ) {
            _delayTween.cancel();
        }

        m_frameAnimator.Play( "RewardsFrameTransitionOut" );

        // Stops idle prompts while the panel is closed; TutorialComplete turns them back on.
        m_inactiveSignaller.Running = false;
    }

    private void DisableInteraction()
    {
        m_rightButton.interactable = false;
        m_leftButton.interactable = false;
    }

    private void EnableInteraction()
    {
        m_rightButton.interactable = true;
        m_leftButton.interactable = true;
    }
    
    public void LeftButtonClicked() {
        m_soundFX.PlaySoundFXOneShot( m_buttonPressAudioClip, 1.0F );
        m_soundFX.PlaySoundFXOneShot( m_arrowAudioClip, 0.4F );

        SectionChangedSignal.emit();

        // The arrows stay disabled until MoveComplete, so a second click cannot start an
        // overlapping tween.
        DisableInteraction();

        // Going left from section 0 gives -1, which plays the final-section clip; MoveComplete
        // wraps the index after the tween.
        _currentSection--;
        PlaySectionAudio();

        LeanTween.move( m_rewardsContainer, 
                       new Vector2( m_rewardsContainer.anchoredPosition.x - m_moveSize, m_rewardsContainer.anchoredPosition.y ),
                       m_moveTime ).setEase( LeanTweenType.easeInOutSine ).setOnComplete( MoveComplete );
    }

    public void RightButtonClicked() {
        m_soundFX.PlaySoundFXOneShot( m_buttonPressAudioClip, 1.0F );
        m_soundFX.PlaySoundFXOneShot( m_arrowAudioClip, 0.4F );

        SectionChangedSignal.emit();

        DisableInteraction();

        _currentSection++;
        // Wrapping right with four sections: stepping from 3 gives 4, so the index becomes 0 and
        // the container snaps to -0.845 before tweening to x 0 (using the default step).
        if( _currentSection >= m_numberOfSections )
        {
            _currentSection = 0;
            m_rewardsContainer.anchoredPosition = new Vector2( -m_moveSize, m_rewardsContainer.anchoredPosition.y );
        }

        PlaySectionAudio();

        LeanTween.move( m_rewardsContainer, 
                        new Vector2( m_rewardsContainer.anchoredPosition.x + m_moveSize, m_rewardsContainer.anchoredPosition.y ),
                        m_moveTime).setEase( LeanTweenType.easeInOutSine ).setOnComplete( MoveComplete );
    }

    void PlaySectionAudio() {
        // Both -1 and 4 play the final clip, and pick the completed variant only when AllComplete
        // is stored as true.
        switch( _currentSection )
        {
			// Farm
            case 0:
				m_soundFX.PlaySoundFX(FARM, false, 1.0F, true);
                break;
            // Bay
            case 1:
				m_soundFX.PlaySoundFX( BAY, false, 1.0F, true );
                break;
            // Tundra
            case 2:
				m_soundFX.PlaySoundFX( TUNDRA, false, 1.0F, true );
                break;
            // Jungle
            case 3:
				m_soundFX.PlaySoundFX( JUNGLE, false, 1.0F, true );
                break;
            // Final
            case 4:
			// ContainsKey is checked first so the indexer is only read for a key that is present.
			if( GlobalSettings.rewardEarnedState.ContainsKey( RescueRewards.AllComplete ) &&
			   GlobalSettings.rewardEarnedState[RescueRewards.AllComplete] == true)	
				{
					m_soundFX.PlaySoundFX(PUPSTOTHERESCUECOMPLETE, false, 1.0F, true);
				}	
				else
				{
					m_soundFX.PlaySoundFX( PUPSTOTHERESCUE, false, 1.0F, true );
				}
                break;
            case -1:
            if( GlobalSettings.rewardEarnedState.ContainsKey( RescueRewards.AllComplete ) &&
                GlobalSettings.rewardEarnedState[RescueRewards.AllComplete] == true)   
                {
                    m_soundFX.PlaySoundFX(PUPSTOTHERESCUECOMPLETE, false, 1.0F, true);
                }   
            else
                {
                    m_soundFX.PlaySoundFX( PUPSTOTHERESCUE, false, 1.0F, true );
                }
                break;

        }
    }

    void MoveComplete() {
        if( _currentSection < 0 )
        {
            // Left wrap: the index becomes 3 and x shifts right by the whole strip, for example 4
            // × 0.845 = 3.38 with the defaults.
            _currentSection = m_numberOfSections - 1;
            m_rewardsContainer.anchoredPosition = new Vector2( m_rewardsContainer.anchoredPosition.x + ( m_numberOfSections * m_moveSize  ), m_rewardsContainer.anchoredPosition.y );
        }

        // The arrows come back only after the index and position are settled.
        EnableInteraction();
    }

    void HandleInactivity( bool firstTime )
    {
        m_inactiveTutorial.Play();
    }
}
