/*
 * Runs the world map screen. Awake preloads the shared voice clips and wires signals through a
 * Disposer. Start runs one frame later: it picks a store handler, chooses the intro tutorial from
 * the static introState, marks a newly unlocked level and plays the tutorial. Clicking a level
 * selector zooms the camera in, swaps the zoomed-out and zoomed-in object sets and plays a
 * per-level intro; its clip keys are kept in two lists so a zoom-out can unload them and the play
 * button can voice them. When the InactiveSignaler reports an idle period, the map state picks a
 * voice prompt. The IAP region asks the chosen store to buy, price or restore one product.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using com.bravavel.ActionChain;
using com.bravavel.util;
using UnityEngine.UI;

//amazon iap
using com.amazon.device.iap.cpt;

/// <summary>
/// Disposer and ActionChain are added on demand. InactiveSignaler, MapCameraMovement and the store
/// handler components are only fetched with GetComponent and used straight away, so they must
/// already sit on this GameObject.
/// </summary>
public class MapScene : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Each clip key is loaded in Awake with the same string passed twice. Later it is fetched by
    /// that same string through GetClip or PlaySoundFX, so a key here must match its load call
    /// exactly.
    /// </summary>
    private const string BACK_BT_CLICK = "Ryder/ryder_10_1";
    private const string ZOOM_OUT_CLICK = "Ryder/ryder_10_16";
    private const string UNLOCK = "Ryder/ryder_10_8";
    private const string MORE_MISSIONS = "Ryder/ryder_9_7";
    private const string GO_TO_START = "Ryder/ryder_12_5"; // Ryder: Go to Start
    private const string ZOOM_OUT = "Ryder/ryder_12_3";
    /// <summary>
    /// Indexed by the current map section index in LeftRightArrowClicked, so the array needs one
    /// entry per section. Sections 0 to 3 are covered; a fifth section would index past the end.
    /// </summary>
    private static readonly string[] ARROW_SOUNDS = { "Ryder/ryder_10_4", "Ryder/ryder_10_6", "Ryder/ryder_10_5", "Ryder/ryder_10_7" };
    /// <summary>
    /// One entry is drawn at random in Awake and kept in _ppAlarmString for the life of the scene,
    /// so the same clip repeats every time the alarm is called out.
    /// </summary>
    private static readonly string[] PP_ALARM = { "Ryder/ryder_7_3", "Ryder/ryder_10_29", "Ryder/ryder_10_30" };
    /// <summary>
    /// Unlike PP_ALARM, a fresh random pick is made from this array each time the idle arrow prompt
    /// fires in HandleInactive.
    /// </summary>
    private static readonly string[] PRIVATE_ARROW = { "Ryder/ryder_9_2", "Ryder/ryder_9_4" };
    #endregion

    #region IInspector Variables

    /// <summary>
    /// The back, left and right buttons are switched on and off together by DisableInteraction and
    /// EnableInteraction, together with the level selectors.
    /// </summary>
    public Button m_backButton;
    public Button m_leftButton;
    public Button m_rightButton;
    public Transform m_camera;
    /// <summary>
    /// HandleLevelClicked sets Target to the clicked selector to zoom in. ZoomOutButtonClicked
    /// calls ResetPosition and waits for ZoomOutCompleteSignal before restoring the zoomed-out
    /// view.
    /// </summary>
    public MoveToGameObject m_cameraZoomer;

    /// <summary>
    /// Only one of these four tutorials is played per scene load, chosen in Start from introState.
    /// </summary>
    public MapTutorialFirstTime m_firstTimeTutorial;
    public MapTutorialExpeditionQuit m_expeditionQuitTutorial;
    public MapTutorialNonExpedition m_nonExpeditionTutorial;
    public MapTutorialLevelComplete m_levelCompleteTutorial;

    public SoundFXPlayer m_soundFx;

    public LevelSelectorController m_levelSelectController;

    public TutorialHand m_tutorialHand;

    /// <summary>
    /// These two arrays are toggled as groups: zoomed-out objects show on the overview and
    /// zoomed-in objects show after a level is picked. Most loops skip a null array, but
    /// PlayButtonClicked walks m_zoomedInObjects without a null check, so that array must be
    /// assigned.
    /// </summary>
    public GameObject[] m_zoomedOutObjects;
    public GameObject[] m_zoomedInObjects;

    public MapBadgeController m_badgeController;
	public AudioSource m_uiAudioSource;
	public AudioClip m_buttonPressedAudioClip;
    /// <summary>
    /// Its alpha drops to 0.5 once play is pressed, as a dimmed look while the play-button voice
    /// clips run.
    /// </summary>
    public CanvasGroup m_playButton;
    public S2OmnitureTracker m_omnitureTracker;

    /// <summary>
    /// Awake connects three of its signals (password success, lock clicked, restore clicked) to the
    /// IAP handlers in this class.
    /// </summary>
    public IAPContainer m_iapContainer;
    public IAPBanner m_IAPBanner;
    public ParentsAreaConfirm m_ParentArea;

    #endregion

    #region Member Variables

    /// <summary>
    /// Signal connections are registered with connect and running chains with add. It is fetched or
    /// created in Awake, before any signal is connected, so every later connect finds it ready.
    /// </summary>
    protected Disposer _disposer;
    /// <summary>
    /// Runs the Sequence and Parallel action lists. StopTutorial and HandleInactive call stopAll on
    /// it, which cancels any intro or prompt chain still running.
    /// </summary>
    protected ActionChain _chain;
    /// <summary>
    /// Set in Start and cleared by StopTutorial. Because it becomes null there, a second
    /// StopTutorial skips Stop(true) and only stops sounds and chains.
    /// </summary>
    protected PlayAndComplete _tutorial = null;
    protected MapCameraMovement _mapCameraMovement;

    /// <summary>
    /// PlayLevelSpecificIntro appends keys to both lists. PlayButtonClicked reads
    /// _playButtonAudio[0] and, if present, [1]. ZoomOutButtonClicked unloads every listed clip and
    /// clears both lists, so the next level starts from empty lists.
    /// </summary>
    protected List<string> _levelIntroAudio;
    protected List<string> _playButtonAudio;
    /// <summary>
    /// Holds the level found unlocking in Start. The unlock prompt in HandleInactive highlights it
    /// once and then sets this to null, so the unlock cue never repeats.
    /// </summary>
    protected LevelSelector _unlockedLevel;
    protected string _ppAlarmString;

    /// <summary>
    /// Static, so it survives scene loads. It is read once in Start to choose the tutorial and
    /// defaults to FIRST_TIME when nothing else has set it.
    /// </summary>
    public static MapIntroEnum introState = MapIntroEnum.FIRST_TIME;

    /// <summary>
    /// Its Running flag gates idle prompts. HandleLevelClicked sets it false while a level intro
    /// plays, and the prompt and intro chains set it true again as their last step. Its
    /// InactiveSignal calls HandleInactive.
    /// </summary>
    protected InactiveSignaler _inactiveSignaler;

    /// <summary>
    /// Only one of the two handlers is used, chosen by _isAmazon. The OpenIAB one is fetched in
    /// every build, but it is used only when _isAmazon is false.
    /// </summary>
    protected OpenIABStoreKitHandler _storeKitHandler;
    protected AmazonIAPHandler _amazonStoreKitHandler;

    /// <summary>
    /// Allows one automatic retry of a failed restore per scene instance. It is set false on the
    /// first failure and never set back.
    /// </summary>
    protected bool _firstRestore = true;
    /// <summary>
    /// Set in Start and defaults to false. Every IAP method branches on it at call time, so IAP
    /// calls made before Start runs would take the non-_isAmazon path.
    /// </summary>
    private bool _isAmazon;

    #endregion

    #region Startup Methods

    /// <summary>
    /// Loads every shared clip before Start so the tutorial, arrow and idle prompts can fetch them
    /// with GetClip. Per-level intro clips are loaded later, only when a level is clicked.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < ARROW_SOUNDS.Length; ++i)
        {
            m_soundFx.LoadAudioClipLocalizable(ARROW_SOUNDS[i], ARROW_SOUNDS[i]);
        }
        for (int i = 0; i < PRIVATE_ARROW.Length; ++i)
        {
            m_soundFx.LoadAudioClipLocalizable(PRIVATE_ARROW[i], PRIVATE_ARROW[i]);
        }

        m_soundFx.LoadAudioClipLocalizable(BACK_BT_CLICK, BACK_BT_CLICK);
        m_soundFx.LoadAudioClipLocalizable(ZOOM_OUT_CLICK, ZOOM_OUT_CLICK);
		m_soundFx.LoadAudioClipLocalizable(UNLOCK, UNLOCK);
        // The int overload of Random.Range excludes the upper bound, so with three entries the
        // index is 0, 1 or 2.
        _ppAlarmString = PP_ALARM[Random.Range(0, PP_ALARM.Length)];
        m_soundFx.LoadAudioClipLocalizable(_ppAlarmString, _ppAlarmString);
        m_soundFx.LoadAudioClipLocalizable(MORE_MISSIONS, MORE_MISSIONS);
        m_soundFx.LoadAudioClipLocalizable(GO_TO_START, GO_TO_START);
        m_soundFx.LoadAudioClipLocalizable(ZOOM_OUT, ZOOM_OUT);

        // Get-or-add keeps a single Disposer whether or not the GameObject already carries one.
        // The same pattern follows for ActionChain.
        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer)
        {
            _disposer = gameObject.AddComponent<Disposer>();
        }

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
        {
            _chain = gameObject.AddComponent<ActionChain>();
        }

        _levelIntroAudio = new List<string>();
        _playButtonAudio = new List<string>();

        // InactiveSignaler is not added on demand like the two components above, so it must
        // already be on the GameObject; the next line dereferences it.
        _inactiveSignaler = GetComponent<InactiveSignaler>();
        _disposer.connect(_inactiveSignaler.InactiveSignal, HandleInactive);

        // These connections are made in Awake, before Start has chosen a store handler. The
        // handlers work only because they read _isAmazon when they are invoked, not when they are
        // connected.
        _disposer.connect(m_iapContainer.passwordSuccessSignal, IAPPasswordSuccess);
        _disposer.connect(m_iapContainer.lockClickedSignal, LockButtonClicked);
        _disposer.connect(m_iapContainer.restoreClickedSignal, RestorePurchasesClicked);
    }

    /// <summary>
    /// The code after this yield runs one frame later, after the Start methods of the scene's other
    /// objects have had their first frame.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        // Fetched in every build; only the non-_isAmazon branches below use it.
        _storeKitHandler = transform.GetComponent<OpenIABStoreKitHandler>();

        // Any build store value other than the one string compared here counts as the _isAmazon
        // case and fetches AmazonIAPHandler as well.
        if (TelteRex.BUILD_STORE != "BuildStoreGoogle")
        {
            _isAmazon = true;
            _amazonStoreKitHandler = transform.GetComponent<AmazonIAPHandler>();
        }

        if (!_isAmazon)
        {
            // Only the non-_isAmazon handler reports restores through this signal. On the
            // _isAmazon path, RestorePurchasesClicked calls HandleRestoreComplete directly from
            // its purchase-updates callback.
            _storeKitHandler.restorePurchasesSignal.AddListener(HandleRestoreComplete);
        }

        _mapCameraMovement = gameObject.GetComponent<MapCameraMovement>();
        // LeftRightArrowClicked reads m_currentMapSectionIndex to set the world, play the arrow
        // clip and tag the IAP container, so it relies on the index being current when this signal
        // fires.
        _disposer.connect(_mapCameraMovement.m_arrowClicked, LeftRightArrowClicked);

        // Set up level selectors
        m_levelSelectController.SetLevelPriority((WorldNameEnum)_mapCameraMovement.m_currentMapSectionIndex);
        _disposer.connect(m_levelSelectController.m_levelSelectorClicked, HandleLevelClicked);

        // Maps introState to one of the four tutorial components; _tutorial is then connected and
        // played below.
        switch (introState)
        {
            case MapIntroEnum.FIRST_TIME:
                _tutorial = m_firstTimeTutorial;
                break;
            case MapIntroEnum.EXPEDITION_QUIT:
                _tutorial = m_expeditionQuitTutorial;
                break;
            case MapIntroEnum.NON_EXPEDITION:
                _tutorial = m_nonExpeditionTutorial;
                break;
            case MapIntroEnum.LEVEL_COMPLETE:
                _tutorial = m_levelCompleteTutorial;
                break;
            default:
                Debug.Log("Intro state unknown.");
                break;
        }

        // The section index is cast straight to WorldNameEnum, so map section order must match the
        // enum order.
        WorldNameEnum worldIdx = (WorldNameEnum)_mapCameraMovement.m_currentMapSectionIndex;
        _unlockedLevel = m_levelSelectController.GetUnlockingLevel(worldIdx);

        // Unity's implicit bool on objects is false for null or destroyed objects, so this block
        // runs only when the controller returned a live selector.
        if (_unlockedLevel)
        {
            // Writes the new state to both the global levelStates table, indexed by the level enum
            // value, and the selector's own state so the map shows it at once.
            int state = (int)StateEnum.LEVEL_NEW;
            GlobalSettings.levelStates[(int)_unlockedLevel.mapLevel.m_level] = state;
            _unlockedLevel.state = state;
        }

        // When the tutorial finishes, CompleteTutorial turns idle prompts on and calls out the
        // priority level.
        _disposer.connect(_tutorial.CompletedSignal, CompleteTutorial);
        _tutorial.Play();
    }

    #endregion

    /// <summary>
    /// Unity maps the device back key to KeyCode.Escape, so the hardware back key also goes through
    /// HandleBackButton.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown (KeyCode.Escape))
		{
			HandleBackButton();
		}
    }

    /// <summary>
    /// Closes layers one at a time: with both the parent area and the banner open, the first press
    /// hides the parent area, the second closes the banner, and the third loads the hub.
    /// </summary>
    void HandleBackButton()
    {
        if (m_IAPBanner.gameObject.activeInHierarchy)
        {
            if (m_ParentArea.gameObject.activeInHierarchy)
            {
                m_ParentArea.gameObject.SetActive(false);
            }
            else
            {
                m_iapContainer.OnBannerCloseButtonClicked();
            }
        }
        else
        {
			// The reverse flag is set before LoadScene so the hub can read it when it starts.
			HubScene.SetReverseOnNextLoad(true);
			LoadingScene.LoadScene("HubScene");
			return;
        }
    }
    #region Tutorial Methods

    /// <summary>
    /// Runs when the tutorial's CompletedSignal fires. It lets idle prompts begin and immediately
    /// calls out the priority level, if there is one.
    /// </summary>
    void CompleteTutorial()
    {
        _inactiveSignaler.Running = true;

        CallOutPPAlarm();
    }

    /// <summary>
    /// The tutorial part runs only while _tutorial is set, but chains, sounds and the tutorial hand
    /// are stopped on every call. Callers invoke it before starting their own chain so no earlier
    /// prompt overlaps the new one.
    /// </summary>
    void StopTutorial()
    {
        if (_tutorial)
        {
            _tutorial.Stop(true);
            _tutorial = null;
            _inactiveSignaler.Running = true;
        }

        // stopAll cancels every chain on the shared ActionChain, including level intros and idle
        // prompts, not only tutorial steps.
        _chain.stopAll();
        m_soundFx.StopAll();
        m_tutorialHand.gameObject.SetActive(false);
    }

    #endregion

    #region Button Functions

    /// <summary>
    /// Disables the Button components, not their GameObjects, so the buttons stay visible but
    /// ignore clicks. BackButtonClickedHandler uses it to block further input while the back clip
    /// plays before the hub loads.
    /// </summary>
    void DisableInteraction()
    {
        m_backButton.GetComponent<Button>().enabled = false;
        m_leftButton.GetComponent<Button>().enabled = false;
        m_rightButton.GetComponent<Button>().enabled = false;
        m_levelSelectController.DisableSelectors();
    }

    /// <summary>
    /// Mirror of DisableInteraction; it restores the same three Button components and the level
    /// selectors.
    /// </summary>
    void EnableInteraction()
    {
        m_backButton.GetComponent<Button>().enabled = true;
        m_leftButton.GetComponent<Button>().enabled = true;
        m_rightButton.GetComponent<Button>().enabled = true;
        m_levelSelectController.EnableSelectors();
    }

    #endregion

    #region Events

    /// <summary>
    /// Order matters here. StopTutorial may set Running to true, so Running must be set false after
    /// it; otherwise idle prompts could interrupt the intro. PlayLevelSpecificIntro sets Running
    /// back to true when its chain ends.
    /// </summary>
    public void HandleLevelClicked()
    {
        StopTutorial();
        _inactiveSignaler.Running = false;

        m_levelSelectController.DisableSelectors();

        // Relies on the controller having set curSelected before raising m_levelSelectorClicked.
        m_cameraZoomer.Target = m_levelSelectController.curSelected.transform;
        m_levelSelectController.curSelected.selected = true;

        if (m_zoomedOutObjects != null)
        {
            for (int i = 0; i < m_zoomedOutObjects.Length; ++i)
            {
                m_zoomedOutObjects[i].SetActive(false);
            }
        }

        if (m_zoomedInObjects != null)
        {
            for (int i = 0; i < m_zoomedInObjects.Length; ++i)
            {
                m_zoomedInObjects[i].SetActive(true);
            }
        }

        // Loads this level's clips and fills _levelIntroAudio and _playButtonAudio, which the play
        // and zoom-out buttons depend on.
        PlayLevelSpecificIntro();
    }

    /// <summary>
    /// Deactivates both object sets. The back and play handlers call it first, so no button stays
    /// clickable while their exit chains run.
    /// </summary>
    protected void HideAllButtons()
    {
        if (m_zoomedOutObjects != null)
        {
            for (int i = 0; i < m_zoomedOutObjects.Length; ++i)
            {
                m_zoomedOutObjects[i].SetActive(false);
            }
        }

        if (m_zoomedInObjects != null)
        {
            for (int i = 0; i < m_zoomedInObjects.Length; ++i)
            {
                m_zoomedInObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The UI click plays at once through PlayOneShot. The back voice clip then plays through the
    /// chain, and only after it ends does the hub load. DisableInteraction keeps a second click
    /// from starting another exit during that wait.
    /// </summary>
    public void BackButtonClickedHandler()
    {
        HideAllButtons();
		m_uiAudioSource.PlayOneShot(m_buttonPressedAudioClip);
		
		StopTutorial();
        DisableInteraction();
		HubScene.SetReverseOnNextLoad(true);
		// The chain handle is added to the disposer along with the signal connections.
		_disposer.add(_chain.run(new Sequence(
			new PlaySound(m_soundFx.GetClip(BACK_BT_CLICK)),
			new CallFunction(() =>{
				LoadingScene.LoadScene("HubScene", true);
			})
		)));
    }

    /// <summary>
    /// Reads _playButtonAudio[0] without a count check, so PlayLevelSpecificIntro must have filled
    /// the list first. With two keys, both clips play in order before TransitionToLevelIntro; with
    /// one key, only that clip plays.
    /// </summary>
    public void PlayButtonClicked()
    {
        HideAllButtons();
		m_uiAudioSource.PlayOneShot(m_buttonPressedAudioClip);
		
		UnityEngine.UI.Button button = null;

        // Disables the Button component of every zoomed-in object that has one; objects without a
        // Button are skipped.
        for (int i = 0; i < m_zoomedInObjects.Length; ++i)
        {
            button = m_zoomedInObjects[i].GetComponent<UnityEngine.UI.Button>();
            if (button)
            {
                button.enabled = false;
            }
        }

        m_playButton.alpha = 0.5f;

        // Called before the play chain is built and run, so its stopAll cannot cancel that
        // sequence, while any intro still talking is cut off.
        StopTutorial();

        Sequence chain = new Sequence(
            new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_playButtonAudio[0])));

        if (_playButtonAudio.Count > 1)
        {
            chain.add(new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_playButtonAudio[1])));
        }

        // The transition is the last step, so the level loads only after the play-button clips
        // have finished.
        chain.add(
            new CallFunction(TransitionToLevelIntro));

        _disposer.add(_chain.run(chain));
    }

    /// <summary>
    /// Zoom-out clears the selection, restores the overview view and drops the current level's
    /// clips. The selectors and zoomed-out objects come back only once the camera reports that the
    /// zoom-out is complete.
    /// </summary>
    public void ZoomOutButtonClicked()
    {
        m_badgeController.HideAll();
        StopTutorial();
        _inactiveSignaler.Running = true;

        // Clearing curSelected makes HandleInactive take its zoomed-out branch again instead of
        // the go-to-start reminder.
        m_levelSelectController.curSelected.selected = false;
        m_levelSelectController.curSelected = null;

        // Registered with once() for a single zoom-out, so repeated zoom-outs do not stack up
        // extra handlers on the signal.
        m_cameraZoomer.ZoomOutCompleteSignal.connect(() =>
            {
                m_levelSelectController.EnableSelectors();

                if (m_zoomedOutObjects != null)
                {
                    for (int i = 0; i < m_zoomedOutObjects.Length; ++i)
                    {
                        m_zoomedOutObjects[i].SetActive(true);
                    }
                }
            }, false).once();
        m_cameraZoomer.ResetPosition();

        if (m_zoomedInObjects != null)
        {
            for (int i = 0; i < m_zoomedInObjects.Length; ++i)
            {
                m_zoomedInObjects[i].SetActive(false);
            }
        }

        // Unloads the per-level clips and empties both lists, so the next level click appends to
        // empty lists and PlayButtonClicked index 0 refers to that new level.
        for (int i = 0; i < _levelIntroAudio.Count; ++i)
        {
            m_soundFx.UnloadClip(_levelIntroAudio[i]);
        }
        _levelIntroAudio.Clear();

        for (int i = 0; i < _playButtonAudio.Count; ++i)
        {
            m_soundFx.UnloadClip(_playButtonAudio[i]);
        }
        _playButtonAudio.Clear();

        m_soundFx.PlaySoundFX(ZOOM_OUT_CLICK, true, 1, true);
		m_uiAudioSource.PlayOneShot(m_buttonPressedAudioClip);
	}

    /// <summary>
    /// The world is the level value divided by 5 with integer division: level 17 gives world 3 and
    /// level 4 gives world 0, so each world covers five consecutive LevelEnum values.
    /// </summary>
    public void TransitionToLevelIntro()
    {
        GlobalSettings.curLevel = m_levelSelectController.curSelected.mapLevel.m_level;
        GlobalSettings.curWorld = (WorldNameEnum)((int)GlobalSettings.curLevel / 5);
        // The mission scene is loaded by the selected level's name; SetIAPLock then records the
        // viewed section on the IAP container.
        MissionLoadingScene.LoadScene(m_levelSelectController.curSelected.mapLevel.m_levelName);
        SetIAPLock();
    }

    #endregion

    #region Arrow Movement

    /// <summary>
    /// Moving between map sections updates curWorld from the new section index, saves settings to
    /// file and sends a "change" event to the tracker.
    /// </summary>
    protected void LeftRightArrowClicked()
    {
        GlobalSettings.curWorld = (WorldNameEnum)_mapCameraMovement.m_currentMapSectionIndex;
        SetIAPLock();
        StopTutorial();

        // Idle prompts are turned on for the new section; the check only avoids setting the flag
        // when it is already true.
        if (!_inactiveSignaler.Running)
        {
            _inactiveSignaler.Running = true;
        }

        // The arrow clip is picked by section index, so section 2 plays ARROW_SOUNDS[2].
        m_soundFx.PlaySoundFX(ARROW_SOUNDS[_mapCameraMovement.m_currentMapSectionIndex], true, 1f, true);
		
		GlobalSettings.SaveToFile();

        m_omnitureTracker.SendInformation("change");
    }

    #endregion

    /// <summary>
    /// Each case loads its clips, records their keys in the two lists and builds a Sequence: first
    /// clip, a badge, second clip, and for three-clip levels a second badge and third clip.
    /// ShowBadge gets 0 when one badge is shown, and -1 then 1 when two are. A level with no case
    /// builds no chain, adds no keys and leaves idle prompts off.
    /// </summary>
    protected void PlayLevelSpecificIntro()
    {
        Sequence chain = null;

        // Keys are appended, not assigned, so the lists must be empty on entry;
        // ZoomOutButtonClicked is what empties them.
        switch (m_levelSelectController.curSelected.mapLevel.m_level)
        {
            case LevelEnum.AMUSEMENT:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_50_1", "Ryder/ryder_50_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_50_3", "Ryder/ryder_50_3");
                m_soundFx.LoadAudioClipLocalizable("Rubble/rubble_50_5", "Rubble/rubble_50_5");

                _levelIntroAudio.Add("Ryder/ryder_50_1");
                _levelIntroAudio.Add("Ryder/ryder_50_3");
                _playButtonAudio.Add("Rubble/rubble_50_5");

                // Clips are fetched by list index right after being added, so index 0 here is the
                // first key added in this case.
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rubble, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.LIGHTHOUSE:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_60_1", "Ryder/ryder_60_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_60_3", "Ryder/ryder_60_3");
                m_soundFx.LoadAudioClipLocalizable("Rocky/rocky_21_6", "Rocky/rocky_21_6");

                _levelIntroAudio.Add("Ryder/ryder_60_1");
                _levelIntroAudio.Add("Ryder/ryder_60_3");
                _playButtonAudio.Add("Rocky/rocky_21_6");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rocky, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.LOOKOUT:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_65_1", "Ryder/ryder_65_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_65_2", "Ryder/ryder_65_2");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_65_5", "Chase/chase_65_5");

                _levelIntroAudio.Add("Ryder/ryder_65_1");
                _levelIntroAudio.Add("Ryder/ryder_65_2");
                _playButtonAudio.Add("Chase/chase_65_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.LIGHTHOUSE_CHEF:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_85_1", "Ryder/ryder_85_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_85_2", "Ryder/ryder_85_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_85_3", "Ryder/ryder_85_3");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_85_7", "Chase/chase_85_7");
                m_soundFx.LoadAudioClipLocalizable("Marshall/marshall_85_8", "Marshall/marshall_85_8");

                _levelIntroAudio.Add("Ryder/ryder_85_1");
                _levelIntroAudio.Add("Ryder/ryder_85_2");
                _levelIntroAudio.Add("Ryder/ryder_85_3");
                _playButtonAudio.Add("Chase/chase_85_7");
                _playButtonAudio.Add("Marshall/marshall_85_8");
                
                // Three-clip pattern: the first badge appears after clip 0, the second after clip
                // 1, and clip 2 ends the sequence.
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Marshall, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.LIGHTHOUSE_LIGHT_3:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_75_1", "Ryder/ryder_75_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_75_2", "Ryder/ryder_75_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_75_3", "Ryder/ryder_75_3");
                m_soundFx.LoadAudioClipLocalizable("Rocky/rocky_75_6", "Rocky/rocky_75_6");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_75_7", "Chase/chase_75_7");

                _levelIntroAudio.Add("Ryder/ryder_75_1");
                _levelIntroAudio.Add("Ryder/ryder_75_2");
                _levelIntroAudio.Add("Ryder/ryder_75_3");
                _playButtonAudio.Add("Rocky/rocky_75_6");
                _playButtonAudio.Add("Chase/chase_75_7");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rocky, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

           break;
            case LevelEnum.JUNGLE:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_21_1", "Ryder/ryder_21_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_21_2", "Ryder/ryder_21_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_21_3", "Ryder/ryder_21_3");
                // This play-button key is the same one the LIGHTHOUSE case loads, so one clip
                // serves both levels.
                m_soundFx.LoadAudioClipLocalizable("Rocky/rocky_21_6", "Rocky/rocky_21_6");
                m_soundFx.LoadAudioClipLocalizable("Skye/skye_21_7", "Skye/skye_21_7");

                _levelIntroAudio.Add("Ryder/ryder_21_1");
                _levelIntroAudio.Add("Ryder/ryder_21_2");
                _levelIntroAudio.Add("Ryder/ryder_21_3");
                _playButtonAudio.Add("Rocky/rocky_21_6");
                _playButtonAudio.Add("Skye/skye_21_7");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rocky, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Skye, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.TOWER:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_17_1", "Ryder/ryder_17_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_17_2", "Ryder/ryder_17_2");
                m_soundFx.LoadAudioClipLocalizable("Zuma/zuma_17_5", "Zuma/zuma_17_5");

                _levelIntroAudio.Add("Ryder/ryder_17_1");
                _levelIntroAudio.Add("Ryder/ryder_17_2");
                _playButtonAudio.Add("Zuma/zuma_17_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Zuma, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.TOWER_CHEF:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_12_1", "Ryder/ryder_12_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_12_2", "Ryder/ryder_12_2");
                m_soundFx.LoadAudioClipLocalizable("Zuma/zuma_12_4", "Zuma/zuma_12_4");

                _levelIntroAudio.Add("Ryder/ryder_12_1");
                _levelIntroAudio.Add("Ryder/ryder_12_2");
                _playButtonAudio.Add("Zuma/zuma_12_4");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Zuma, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.VOLCANO:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_45_2", "Ryder/ryder_45_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_45_4", "Ryder/ryder_45_4");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_45_5", "Ryder/ryder_45_5");
                m_soundFx.LoadAudioClipLocalizable("Skye/skye_45_6", "Skye/skye_45_6");
                m_soundFx.LoadAudioClipLocalizable("Marshall/marshall_45_7", "Marshall/marshall_45_7");

                _levelIntroAudio.Add("Ryder/ryder_45_2");
                _levelIntroAudio.Add("Ryder/ryder_45_4");
                _levelIntroAudio.Add("Ryder/ryder_45_5");
                _playButtonAudio.Add("Skye/skye_45_6");
                _playButtonAudio.Add("Marshall/marshall_45_7");
                
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Skye, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Marshall, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

           break;
            case LevelEnum.VOLCANO_SUB:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_25_5", "Ryder/ryder_25_5");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_25_6", "Ryder/ryder_25_6");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_25_7", "Ryder/ryder_25_7");
                m_soundFx.LoadAudioClipLocalizable("Rubble/rubble_25_8", "Rubble/rubble_25_8");
                m_soundFx.LoadAudioClipLocalizable("Zuma/zuma_25_9", "Zuma/zuma_25_9");

                _levelIntroAudio.Add("Ryder/ryder_25_5");
                _levelIntroAudio.Add("Ryder/ryder_25_6");
                _levelIntroAudio.Add("Ryder/ryder_25_7");
                _playButtonAudio.Add("Rubble/rubble_25_8");
                _playButtonAudio.Add("Zuma/zuma_25_9");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rubble, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Zuma, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.VOLCANO_JETPACK:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_26_1", "Ryder/ryder_26_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_26_2", "Ryder/ryder_26_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_26_3", "Ryder/ryder_26_3");
                m_soundFx.LoadAudioClipLocalizable("Everest/everest_26_6", "Everest/everest_26_6");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_26_7", "Chase/chase_26_7");

                _levelIntroAudio.Add("Ryder/ryder_26_1");
                _levelIntroAudio.Add("Ryder/ryder_26_2");
                _levelIntroAudio.Add("Ryder/ryder_26_3");
                _playButtonAudio.Add("Everest/everest_26_6");
                _playButtonAudio.Add("Chase/chase_26_7");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Everest, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.AIRPORT_JETPACK:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_31_1", "Ryder/ryder_31_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_31_2", "Ryder/ryder_31_2");
                m_soundFx.LoadAudioClipLocalizable("Everest/everest_31_5", "Everest/everest_31_5");

                _levelIntroAudio.Add("Ryder/ryder_31_1");
                _levelIntroAudio.Add("Ryder/ryder_31_2");
                _playButtonAudio.Add("Everest/everest_31_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Everest, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.AIRPORT_SUB:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_55_1", "Ryder/ryder_55_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_55_2", "Ryder/ryder_55_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_55_3", "Ryder/ryder_55_3");
                m_soundFx.LoadAudioClipLocalizable("Zuma/zuma_55_6", "Zuma/zuma_55_6");
                m_soundFx.LoadAudioClipLocalizable("Everest/everest_55_7", "Everest/everest_55_7");

                _levelIntroAudio.Add("Ryder/ryder_55_1");
                _levelIntroAudio.Add("Ryder/ryder_55_2");
                _levelIntroAudio.Add("Ryder/ryder_55_3");
                _playButtonAudio.Add("Zuma/zuma_55_6");
                _playButtonAudio.Add("Everest/everest_55_7");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Zuma, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Everest, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

                break;
            case LevelEnum.AIRPORT_CAFE:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_41_1", "Ryder/ryder_41_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_41_2", "Ryder/ryder_41_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_41_3", "Ryder/ryder_41_3");
                m_soundFx.LoadAudioClipLocalizable("Rubble/rubble_41_5", "Rubble/rubble_41_5");
                m_soundFx.LoadAudioClipLocalizable("Everest/everest_41_6", "Everest/everest_41_6");

                _levelIntroAudio.Add("Ryder/ryder_41_1");
                _levelIntroAudio.Add("Ryder/ryder_41_2");
                _levelIntroAudio.Add("Ryder/ryder_41_3");
                _playButtonAudio.Add("Rubble/rubble_41_5");
                _playButtonAudio.Add("Everest/everest_41_6");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rubble, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Everest, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

                break;
            case LevelEnum.AIRPORT:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_36_1", "Ryder/ryder_36_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_36_2", "Ryder/ryder_36_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_36_4", "Ryder/ryder_36_4");
                m_soundFx.LoadAudioClipLocalizable("Everest/everest_36_6", "Everest/everest_36_6");
                m_soundFx.LoadAudioClipLocalizable("Marshall/marshall_36_7", "Marshall/marshall_36_7");

                _levelIntroAudio.Add("Ryder/ryder_36_1");
                _levelIntroAudio.Add("Ryder/ryder_36_2");
                _levelIntroAudio.Add("Ryder/ryder_36_4");
                _playButtonAudio.Add("Everest/everest_36_6");
                _playButtonAudio.Add("Marshall/marshall_36_7");
                
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Everest, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Marshall, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.CITY_DOWNTOWN:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_90_1", "Ryder/ryder_90_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_90_2", "Ryder/ryder_90_2");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_90_5", "Chase/chase_90_5");

                _levelIntroAudio.Add("Ryder/ryder_90_1");
                _levelIntroAudio.Add("Ryder/ryder_90_2");
                _playButtonAudio.Add("Chase/chase_90_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));

            break;
            case LevelEnum.CITY_BEACH:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_95_1", "Ryder/ryder_95_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_95_2", "Ryder/ryder_95_2");
                m_soundFx.LoadAudioClipLocalizable("Chase/chase_95_5", "Chase/chase_95_5");

                _levelIntroAudio.Add("Ryder/ryder_95_1");
                _levelIntroAudio.Add("Ryder/ryder_95_2");
                _playButtonAudio.Add("Chase/chase_95_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Chase, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));
                
            break;
            case LevelEnum.CITY_DOWNTOWN_CHASE:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_105_1", "Ryder/ryder_105_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_105_2", "Ryder/ryder_105_2");
                m_soundFx.LoadAudioClipLocalizable("Rubble/rubble_105_6", "Rubble/rubble_105_6");

                _levelIntroAudio.Add("Ryder/ryder_105_1");
                _levelIntroAudio.Add("Ryder/ryder_105_2");
                _playButtonAudio.Add("Rubble/rubble_105_6");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rubble, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));

            break;
            case LevelEnum.CITY_SUB:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_70_1", "Ryder/ryder_70_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_70_2", "Ryder/ryder_70_2");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_70_3", "Ryder/ryder_70_3");
                m_soundFx.LoadAudioClipLocalizable("Marshall/marshall_70_6", "Marshall/marshall_70_6");
                m_soundFx.LoadAudioClipLocalizable("Rocky/rocky_70_7", "Rocky/rocky_70_7");

                _levelIntroAudio.Add("Ryder/ryder_70_1");
                _levelIntroAudio.Add("Ryder/ryder_70_2");
                _levelIntroAudio.Add("Ryder/ryder_70_3");
                _playButtonAudio.Add("Marshall/marshall_70_6");
                _playButtonAudio.Add("Rocky/rocky_70_7");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Marshall, -1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Rocky, 1);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[2])));

            break;
            case LevelEnum.MOUNTAIN_RED_KEY:
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_100_1", "Ryder/ryder_100_1");
                m_soundFx.LoadAudioClipLocalizable("Ryder/ryder_100_2", "Ryder/ryder_100_2");
                m_soundFx.LoadAudioClipLocalizable("Skye/skye_100_5", "Skye/skye_100_5");

                _levelIntroAudio.Add("Ryder/ryder_100_1");
                _levelIntroAudio.Add("Ryder/ryder_100_2");
                _playButtonAudio.Add("Skye/skye_100_5");

                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[0])),
                    new CallFunction(() =>
                        {
                            m_badgeController.ShowBadge(MapBadgeEnum.Skye, 0);
                        }),
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_levelIntroAudio[1])));

                break;
        }

        // The final CallFunction turns idle prompts back on only after the whole intro has played,
        // matching the false set in HandleLevelClicked.
        if (chain != null)
        {
            chain.add(new CallFunction(() =>
                {
                    _inactiveSignaler.Running = true;
                }));
            _disposer.add(_chain.run(chain));
        }
    }

    /// <summary>
    /// Starts the alarm clip and the priority marker's pointer flash at the same moment through a
    /// Parallel, on the shared ActionChain.
    /// </summary>
    protected void CallOutPPAlarm()
    {
        // With no priority level (all of the last world's markers coming soon) there is none to call out.
        if (!m_levelSelectController.priorityLevel)
        {
            return;
        }
        _disposer.add(_chain.run(new Parallel(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(_ppAlarmString)),
                new CallFunction(m_levelSelectController.priorityLevel.FlashPointer))));
    }

    #region Inactive Signaler

    /// <summary>
    /// Prompts are chosen in priority order. With a level selected, it plays the go-to-start and
    /// zoom-out clips. Otherwise it plays the unlock cue for an unlocked level in the viewed
    /// section, then the priority-level alarm in that section, and finally a random arrow or
    /// more-missions prompt. Every branch ends by setting Running true again.
    /// </summary>
    protected void HandleInactive(bool first)
    {
        // Stop any sounds that may already be playing to avoid overlap.
        _chain.stopAll();
        m_soundFx.StopAll();

        Sequence chain = null;

        if (!m_levelSelectController.curSelected)
        {
            // Unlocked a new level
            if (_unlockedLevel && (int)_unlockedLevel.mapLevel.m_level/5 == _mapCameraMovement.m_currentMapSectionIndex)
            {
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(UNLOCK)),
                    new CallFunction(() =>
					{
						// Cleared right after highlighting, so later idle periods fall through to
						// the other prompts.
						_unlockedLevel.Highlight();
						_unlockedLevel = null;
					}));
            }
            // There is a priority level.
            else if (m_levelSelectController.priorityLevel && 
                     (int)m_levelSelectController.priorityLevel.mapLevel.m_level/5 == _mapCameraMovement.m_currentMapSectionIndex)
            {
				// The alarm runs as its own chain, started from inside this one. The 1.5-second
				// delay holds off the re-arm step while it plays.
				chain = new Sequence(
                    new CallFunction(
						() =>
						{
							CallOutPPAlarm();
						}),
					new Delay(1.5f));
            }
            // Random choose an arrow to play or play the mission prompt.
            else if (Random.Range(0,3) > 0)
            {
                ImagePulse leftPulse = m_leftButton.GetComponent<ImagePulse>();
                // The left pulse is read from the button itself and the right one from the button
                // or its children.
                ImagePulse rightPulse = m_rightButton.GetComponentInChildren<ImagePulse>();

                chain = new Sequence(
                    new CallFunction(leftPulse.Pulse), 
                    new CallFunction(rightPulse.Pulse), 
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(PRIVATE_ARROW[Random.Range(0, PRIVATE_ARROW.Length)])));
            }
            else
            {
                chain = new Sequence(
                    new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(MORE_MISSIONS)));
            }
        }
        else
        {
            chain = new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(GO_TO_START)),
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(ZOOM_OUT)));
        }

        if (chain == null)
        {
            _inactiveSignaler.Running = true;
        }
        else
        {
            // Appended last so the next idle period is measured from the end of this prompt, not
            // from its start.
            chain.add(
                new CallFunction(() =>
                {
                    _inactiveSignaler.Running = true;
                }));
            _disposer.add(_chain.run(chain));
        }
    }

    #endregion
	
	#region IAP Functions
	
	/// <summary>
	/// Writes the viewed section to the IAP container only while the purchase flag is false; after
	/// purchase, worldIndex is left untouched.
	/// </summary>
	protected void SetIAPLock()
    {
        if (!GlobalSettings.iapJunglePurchased)
        {
            m_iapContainer.worldIndex = (WorldNameEnum)_mapCameraMovement.m_currentMapSectionIndex;
            return;
        }
    }
	
	/// <summary>
	/// Listeners are removed before being added, so repeated password successes leave exactly one
	/// purchase and one failure listener, not duplicates. The parent confirm panel is hidden
	/// whichever store handles the purchase.
	/// </summary>
	protected void IAPPasswordSuccess()
    {
		if (!_isAmazon)
		{
        	_storeKitHandler.productPurchasedSignal.RemoveListener(HandleProductPurchased);
        	_storeKitHandler.purchaseFailedSignal.RemoveListener(HandlePurchaseFailed);
			_storeKitHandler.productPurchasedSignal.AddListener(HandleProductPurchased);
        	_storeKitHandler.purchaseFailedSignal.AddListener(HandlePurchaseFailed);
        	_storeKitHandler.PurchaseJungle();
		}
		else
		{
			_amazonStoreKitHandler.purchaseResponseSignal.RemoveListener(HandleProductPurchasedAmazon);
			_amazonStoreKitHandler.purchaseResponseSignal.AddListener(HandleProductPurchasedAmazon);
			_amazonStoreKitHandler.Purchase(AmazonIAPHandler.JUNGLE_AMAZON_SKU);
		}
		
        m_iapContainer.m_parentAreaConfirm.gameObject.SetActive(false);
        Debug.Log("Attempting purchase of Jungle IAP...");
    }
	
	/// <summary>
	/// Reached from a completed purchase, an _isAmazon success or already-owned response, and both
	/// restore paths. It sets the purchase flag, marks two level entries as new, saves, refreshes
	/// the selectors and hides the IAP container. Running it twice, as the _isAmazon restore does,
	/// writes the same values again.
	/// </summary>
	protected void HandleProductPurchased()
    {  
        GlobalSettings.iapJunglePurchased = true;

        // Entries 15 and 16 fall in the same group of five under the /5 rule used elsewhere (15/5
        // = 16/5 = 3).
        int iapJungleIndex = 15;
        GlobalSettings.levelStates[iapJungleIndex] = (int)StateEnum.LEVEL_NEW;
        GlobalSettings.levelStates[iapJungleIndex + 1] = (int)StateEnum.LEVEL_NEW;

        GlobalSettings.SaveToFile();

        m_levelSelectController.UpdateLevelSelectors(WorldNameEnum.JUNGLE);

        m_iapContainer.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Both an already-owned and a successful status unlock the content; any other status string is
	/// treated as a failure.
	/// </summary>
	protected void HandleProductPurchasedAmazon(PurchaseResponse args)
	{
		if (args.Status == "ALREADY_PURCHASED" || args.Status == "SUCCESSFUL")
		{
			HandleProductPurchased();
		}
		else
		{
			HandlePurchaseFailed();
		}
	}
	
	/// <summary>
	/// Shows the lock screen and hides the banner. For the non-_isAmazon handler it drops only the
	/// failure listener; the purchase listener stays until IAPPasswordSuccess removes and re-adds
	/// it.
	/// </summary>
	private void HandlePurchaseFailed()
    {
        m_iapContainer.ShowLockScreen();
		m_iapContainer.m_iapBannerCanvasGroup.gameObject.SetActive(false);
		
		if (!_isAmazon)
		{
        	_storeKitHandler.purchaseFailedSignal.RemoveListener(HandlePurchaseFailed);
		}
    }
	
	/// <summary>
	/// Without a network connection it shows a native message and stops. Otherwise it registers
	/// one-shot listeners for the price, requests product data and shows the banner at once; the
	/// price arrives later through those listeners.
	/// </summary>
	private void LockButtonClicked()
    {
        bool bInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
        Debug.Log("Internet Connection: " + bInternetConnection);
        if (!bInternetConnection)
        {
            Debug.Log("MissionSelectScreen::UnlockDowntownClicked() Show native dialog");
            MobileNativeMessage msg = new MobileNativeMessage("No Network Connection", "You must be connected to the internet to use this feature.");
            return;
        }
        else
        {
			if (!_isAmazon)
			{
				// AddOnce listeners fire for the next products-received or error result only.
				// QueryInventory is requested only when billing is supported.
				_storeKitHandler.productsReceivedSignal.AddOnce(HandleProductsReceived);
            	_storeKitHandler.productListErrorSignal.AddOnce(HandleProductListError);
            	if (_storeKitHandler.isBillingSupported)
            	{
                	_storeKitHandler.QueryInventory();
            	}
			}
			else if (_isAmazon)
			{
				_amazonStoreKitHandler.getProductDataResponseSignal.AddOnce(args => 
					{
						Debug.Log("AMZIAP : Attempting to get product data response...");					
						Dictionary<string, ProductData> productDataMap = args.ProductDataMap;
						
						var key = AmazonIAPHandler.JUNGLE_AMAZON_SKU;
						// The dictionary indexer throws KeyNotFoundException if the response map
						// lacks this SKU.
						m_iapContainer.m_iapBannerCanvasGroup.GetComponent<IAPBanner>().SetPrice( productDataMap[key].Price);
						Debug.Log("AMZIAP : Setting price " + productDataMap[key].Price);
						Debug.Log("AMZIAP : Searching product data");
						
						_amazonStoreKitHandler.getProductDataResponseSignalFailed.AddOnce(() => 
							{ 
						
						});
					});
				_amazonStoreKitHandler.GetProductData(new string[] { AmazonIAPHandler.JUNGLE_AMAZON_SKU });
			}
            // Show banner
            m_iapContainer.OnLockSuccess ();
        }
    }
	
	/// <summary>
	/// Copies the handler's price into the banner once the product list has arrived; on the
	/// _isAmazon path the price is set in LockButtonClicked instead.
	/// </summary>
	private void HandleProductsReceived()
    {
        Debug.Log("MissionSelectScreen::HandleProductsReceived() ");
        if (!_isAmazon)
        {
        	m_iapContainer.m_iapBannerCanvasGroup.GetComponent<IAPBanner>().SetPrice(_storeKitHandler.GetJunglePrice());
		}
    }
	
	/// <summary>
	/// Lets the banner show its product-list error state when the price query fails.
	/// </summary>
	private void HandleProductListError()
    {
        Debug.Log("MissionSelectScreen::HandleProductListError() ");
        m_iapContainer.m_iapBannerCanvasGroup.GetComponent<IAPBanner>().ProductListError();
    }
	
	/// <summary>
	/// Shows a processing screen, then asks the active store for past purchases. Results reach
	/// HandleRestoreComplete, through restorePurchasesSignal for the non-_isAmazon handler or
	/// through the callback below. Without billing support, it shows failure text and the lock
	/// screen and hides the processing screen 2 seconds later.
	/// </summary>
	public void RestorePurchasesClicked()
    {
		bool bInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
        Debug.Log("MissionSelectScreen::RestorePurchasesClicked() Internet Connection: " + bInternetConnection);
        if (!bInternetConnection)
        {
            MobileNativeMessage msg = new MobileNativeMessage("No Network Connection", "You must be connected to the internet to use this feature.");
            return;
        }
        else
        {
            m_iapContainer.m_txtProcessing.text = "Restoring purchase...\nPlease Wait";
            m_iapContainer.m_iapProcessingScreen.SetActive(true);
			
			if (!_isAmazon)
			{
            	if (_storeKitHandler.isBillingSupported)
            	{
                	_storeKitHandler.QueryInventory();
                	_storeKitHandler.RestorePurchases();
            	}
            	else
            	{
                	m_iapContainer.m_txtProcessing.text = "Restore purchase failed.";
                	m_iapContainer.ShowLockScreen();
					LeanTween.delayedCall(2, () => 
                	{
                   	 	m_iapContainer.m_iapProcessingScreen.SetActive(false);
                	});
            	}
			}
			else
			{
				Debug.Log("Restoring AMAZON");
				if (_amazonStoreKitHandler.isBillingSupported)
				{
					// Scans the receipts for the product SKU with a CancelDate of 0, skipping null
					// receipts. An empty list counts as not owned and reports a failed restore.
					_amazonStoreKitHandler.getPurchaseUpdatesResponseSignal.AddOnce( args => {
						List<PurchaseReceipt> receipts =  args.Receipts;
						bool ownsJungle = false;
						for (int i = 0; i < receipts.Count; ++i)
						{
							PurchaseReceipt receipt = receipts[i];
							if (receipt != null && receipt.Sku == AmazonIAPHandler.JUNGLE_AMAZON_SKU && receipt.CancelDate == 0)
							{
								ownsJungle = true;
								break;
							}
						}
						if (ownsJungle)
						{
							// HandleRestoreComplete(true) calls HandleProductPurchased again, so
							// the purchase state is written twice on this path.
							HandleProductPurchased();
							HandleRestoreComplete(true);
						}
						else
						{
							HandleRestoreComplete(false);
						}
						Debug.Log("Restoring AMAZON Complete");
					});

					_amazonStoreKitHandler.GetPurchasesUpdates();
				}
				else
				{
					m_iapContainer.m_txtProcessing.text = "Restore purchase failed.";
					m_iapContainer.ShowLockScreen();
					LeanTween.delayedCall(2, () => 
					{
						m_iapContainer.m_iapProcessingScreen.SetActive(false);
					});
				}
			}
			
        }
    }
	
	/// <summary>
	/// On success, the native message appears only when no processing screen is showing, meaning
	/// the restore did not come from the restore button. The first failure retries once and returns
	/// before the delayed hide. Example: fail, retry, fail gives "Restore purchase failed." and the
	/// lock screen, and the processing screen hides 2 seconds later.
	/// </summary>
	public void HandleRestoreComplete(bool bSuccess)
    {
        Debug.Log("MissionSelectScreen::HandleRestoreComplete() bSuccess:" + bSuccess);
        if (bSuccess)
        {
            if (!m_iapContainer.m_iapProcessingScreen.activeInHierarchy)
            {
                MobileNativeMessage msg = new MobileNativeMessage("Purchase Restored", "You have previously purchased this item.");
            }
            m_iapContainer.m_txtProcessing.text = "Restore purchase complete!";
            HandleProductPurchased();
        }
        else
        {
            if (_firstRestore)
            {
                _firstRestore = false;
                RestorePurchasesClicked();
                Debug.Log("Attempting second restore...");
                return;
            }
			
            m_iapContainer.m_txtProcessing.text = "Restore purchase failed.";
            m_iapContainer.ShowLockScreen();
        }
        
        // Both outcomes, apart from the first-failure retry, hide the processing screen after a
        // 2-second LeanTween delay so its text stays readable.
        LeanTween.delayedCall(2, () => 
        {
            m_iapContainer.m_iapProcessingScreen.SetActive(false);
        });
    }
	
	#endregion
}
