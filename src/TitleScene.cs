/*
 * Runs the title screen. It loads settings, preloads Ryder's lines and two randomly chosen pup
 * clips, then plays an intro through an ActionChain. The intro and each idle prompt bounce the
 * play button and restart the InactiveSignaler, so prompts repeat while the player waits. Pressing
 * play stops the intro, plays the play line and a pup clip, and starts both transitions; the hub
 * loads when m_transitionComplete finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class TitleScene : MonoBehaviour {

	private const string RYDER_TITLE = "Ryder/ryder_1_1";
	private const string RYDER_TIMEOUT = "Ryder/ryder_1_2";
	private const string RYDER_PLAY = "Ryder/ryder_1_3";

    public GameObject m_playButton;
    public SoundFXPlayer m_soundFX;
    public GameObject m_ryder;
    public AudioSource m_ryderAudioSource;

    public GameObject m_privacyMenu;

    public PlayAndComplete m_transition;
    public PlayAndComplete m_transitionComplete;

    public AudioClip m_buttonPressAudioClip;

    public GameObject[] m_disableToDisableOnPlay;

    Disposer _disposer;
    ActionChain _chain;
    InactiveSignaler _inactiveSignaler;

    string[] _yipClips;

    /// <summary>
    /// Pool of pup voice keys; Awake picks two different entries from it.
    /// </summary>
    static string[] YIP_YIP_VO = {
        "Chase/chase_2_2",
        "Everest/everest_2_2",
        "Marshall/marshall_2_2",
        "Rocky/rocky_2_2",
        "Rubble/rubble_2_2",
        "Skye/skye_2_2",
        "Zuma/zuma_2_2"
    };

    void Awake() {
		Screen.sleepTimeout = 300;

        GlobalSettings.ReadFromFile();

        _disposer = gameObject.AddComponent<Disposer>();
        _chain = gameObject.AddComponent<ActionChain>();

        m_soundFX.LoadAudioClipLocalizable( RYDER_TITLE, RYDER_TITLE, 1.0f );
        m_soundFX.LoadAudioClipLocalizable( RYDER_TIMEOUT, RYDER_TIMEOUT, 1.0f );
        m_soundFX.LoadAudioClipLocalizable( RYDER_PLAY, RYDER_PLAY, 1.0f );
        
        // Draws two distinct indices from the seven entries; the second is redrawn until it
        // differs, so a draw of 3 and then 3 again is rerolled.
        int random1 = Random.Range(0, YIP_YIP_VO.Length);
        int random2 = Random.Range(0, YIP_YIP_VO.Length);
        while( random2 == random1) {
            random2 = Random.Range(0, YIP_YIP_VO.Length);
        }
        _yipClips = new string[] { YIP_YIP_VO[random1], YIP_YIP_VO[random2] };
        for( int i = 0; i < _yipClips.Length; i++ ) {
            m_soundFX.LoadAudioClipLocalizable( _yipClips[i], _yipClips[i], 1.0f );
        }

        // Expects an InactiveSignaler on this GameObject; its signal replays the idle prompt.
        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();

        _disposer.connect( _inactiveSignaler.InactiveSignal, HandleInactivity );

        m_privacyMenu.SetActive( true   );
    }


    IEnumerator Start() {

		HubScene.comingFromTitle = true;

        // One frame passes before the intro chain starts.
        yield return null;

        // Ryder talks through the title clip, then the timeout clip plays while the play button
        // bounces and idle tracking starts; the talking flag is cleared after that parallel step.
        _disposer.add( _chain.run( new Sequence( 
                                new CallFunction( () => {
                                    m_ryder.GetComponentInChildren<Animator>().SetBool( "Talking", true );
                                } ),
                                new PlaySound( m_ryderAudioSource, m_soundFX.GetClip( RYDER_TITLE ) ),
	                            new Parallel( 
                                    new PlaySound( m_ryderAudioSource, m_soundFX.GetClip( RYDER_TIMEOUT ) ),
                                    new CallFunction( () => {
                                        BouncePlayButton();
                                        _inactiveSignaler.Running = true;
                                    } )
                                ),
                                new CallFunction( () => {
                                    m_ryder.GetComponentInChildren<Animator>().SetBool( "Talking", false );
                                } ) 
                            ) ) );
    }

    public void PlayButtonClickedHandler() {
        m_soundFX.PlaySoundFXOneShot( m_buttonPressAudioClip, 1.0f );

        // Disabling the button component stops a second press from starting the sequence again.
        m_playButton.GetComponent<UnityEngine.UI.Button>().enabled = false;

        foreach( GameObject go in m_disableToDisableOnPlay ) {
            go.SetActive( false );
        }

        // Stops the intro chain and both audio sources so the play line does not overlap earlier
        // speech.
        _chain.stopAll();

        m_ryderAudioSource.Stop();
        m_soundFX.m_audioSource.Stop();

        _disposer.add( _chain.run( new Sequence( 
                                    new PlaySound( m_soundFX.GetClip( RYDER_PLAY ) ),
                                    new CallFunction( () => {
                                        // Plays the first of the two chosen pup clips after the
                                        // play line.
                                        for( int i = 0; i < 1; i++ ) {
                                            m_soundFX.PlaySoundFXOneShot( _yipClips[i], 1.0f );
                                        }
                                    } )
                                ) ) );

        // The hub loads only when m_transitionComplete reports completion, so the handler is
        // connected before that transition is played.
        _disposer.connect( m_transitionComplete.CompletedSignal, LoadHubScene );

        m_transitionComplete.Play();

        m_transition.Play();
    }

    private void LoadHubScene() {
        
		LoadingScene.LoadScene("HubScene", false);
    }

    public void BouncePlayButton() {
        m_playButton.GetComponent<ImageBounce>().Bounce();
    }

    protected void HandleInactivity( bool first)
    {
        // Replays the timeout line with a bounce each time the signaler fires.
        _disposer.add( _chain.run( 
                            new Parallel( 
                                new PlaySound( m_ryderAudioSource, m_soundFX.GetClip( RYDER_TIMEOUT ) ),
                                new CallFunction( () => {
                                    BouncePlayButton();
                                    // Re-arming the signaler after each prompt is what makes the
                                    // idle prompts repeat.
                                    _inactiveSignaler.Running = true;
                                } )
                            ) ));
    }
}
