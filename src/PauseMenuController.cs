/*
 * Runs a pause menu that stops game time and audio, shows a tint and slides the menu down from
 * above the screen. Resuming restores time and audio and slides the menu back up. Pause state is
 * also written to the shared GlobalSettings flag. Tweens use real time so they still move while
 * Time.timeScale is 0. Losing application focus follows the same path as the pause button, and
 * quitting clears the pause before loading the quit scene through one of two loaders.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour
{

    public GameObject m_pauseButton, m_pauseMenu, m_tint;
    public bool m_animated = true;
    public bool m_pauseGlobalTime = false;
    public LoadType m_loadType;
    public AudioSource m_audioSource;
    public AudioClip m_buttonAudioClip;
    public string m_quitScene = "MapScene";

    private Vector3 _pauseMenuOnScreenLoc, _pauseMenuOffScreenLoc;
    // Use this for initialization
    void Start()
    {

        // The conflict is only logged, and setup goes on.
        if (m_animated && m_pauseGlobalTime)
        {
            Debug.LogError("If the Pause Menu Animated flag is enabled, then the global timescale cannot be used to pause as it will prevent the pause menu's animation. That is, the Animated and PauseGlobalTime flags are mutually exclusive.");
        }

        RectTransform menuRect = m_pauseMenu.GetComponent<RectTransform>();
        _pauseMenuOnScreenLoc = menuRect.position;

        Canvas rootCanvas = m_pauseMenu.GetComponentInParent<Canvas>();

        // The off-screen spot above the top edge is computed the same way as the on-screen
        // position, converted by the canvas scale factor.
        float offScreenYPos = Screen.height + menuRect.rect.yMax * rootCanvas.scaleFactor;
        _pauseMenuOffScreenLoc = new Vector3(_pauseMenuOnScreenLoc.x, offScreenYPos, 0);

        m_pauseButton.SetActive(true);
        m_pauseMenu.SetActive(false);
        m_tint.SetActive(false);
    }

    // Pause the game if the app loses focus such as a phone call coming in or something.
    void OnApplicationFocus(bool focusStatus)
    {
        // The pause button's handler runs here, so the click sound plays as well.
        if (!focusStatus)
            PauseButtonClickedHandler();
    }


    void Update()
    {

        // Whenever both the button and the menu are inactive, the button is turned back on within
        // a frame.
        if (!m_pauseButton.activeSelf && (!m_pauseMenu.activeSelf))
            m_pauseButton.SetActive(true);


    }

    public void ShowPauseMenu()
    {
        // Stop game
        Time.timeScale = 0;
        // ShowPauseMenu stops time and audio itself, whatever m_pauseGlobalTime says.
        AudioListener.pause = true;

        m_pauseButton.SetActive(false);
        m_pauseMenu.SetActive(true);
        m_tint.SetActive(true);

        if (m_animated)
        {
            LeanTween.alpha(m_pauseButton.GetComponent<RectTransform>(), 0, 0.5f).setUseEstimatedTime(true);
            LeanTween.alpha(m_tint.GetComponent<RectTransform>(), 0.5f, 0.5f).setUseEstimatedTime(true);
            m_pauseMenu.gameObject.transform.position = _pauseMenuOffScreenLoc;
            LeanTween.moveY(m_pauseMenu, _pauseMenuOnScreenLoc.y, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.25f).setUseEstimatedTime(true);
        }
        else
        {
            m_pauseMenu.gameObject.transform.position = _pauseMenuOnScreenLoc;
        }
    }

    public void HidePauseMenu()
    {

        //Resume Game
        Time.timeScale = 1;
        // Time and audio resume before the menu starts sliding away.
        AudioListener.pause = false;

        if (m_animated)
        {
            LeanTween.moveY(m_pauseMenu, _pauseMenuOffScreenLoc.y, 0.5f).setEase(LeanTweenType.easeInBack).setUseEstimatedTime(true);
            // The tint fade's completion calls HidePauseMenuAniComplete, 0.25 s delay plus 0.5 s
            // later.
            LeanTween.alpha(m_tint.GetComponent<RectTransform>(), 0f, 0.5f).setDelay(0.25f).setOnComplete(HidePauseMenuAniComplete).setUseEstimatedTime(true);

        }
        else
        {
            HidePauseMenuAniComplete();
        }

    }

    public void HidePauseMenuAniComplete()
    {
        m_pauseButton.SetActive(true);
        m_pauseMenu.SetActive(false);
        m_tint.SetActive(false);

        if (m_animated)
        {
            LeanTween.alpha(m_pauseButton.GetComponent<RectTransform>(), 1, 0.5f).setUseEstimatedTime(true);
        }
    }

    public void PauseButtonClickedHandler()
    {
        // The order is click sound, then the menu, then the shared pause flag.
        m_audioSource.PlayOneShot(m_buttonAudioClip);
        ShowPauseMenu();
        PauseGame();
    }

    public void PlayButtonClickedHandler()
    {
        m_audioSource.PlayOneShot(m_buttonAudioClip);
        HidePauseMenu();
        ResumeGame();
    }

    public void QuitButtonClickedHandler()
    {
        m_audioSource.PlayOneShot(m_buttonAudioClip);
        // Time.timeScale and the listener pause persist across scene loads, so both are reset here
        // before leaving.
        GlobalSettings.isPaused._ = false;
        Time.timeScale = 1;
        AudioListener.pause = false;

        MapScene.introState = MapIntroEnum.PP_EXPEDITION_QUIT;

        // LoadType.Loading uses LoadingScene. Every other value uses MissionLoadingScene, reversed
        // only for MissionReversed.
        if (m_loadType == LoadType.Loading)
        {
            LoadingScene.LoadScene(m_quitScene, false);
        }
        else
        {
            MissionLoadingScene.LoadScene(m_quitScene, m_loadType == LoadType.MissionReversed);
        }
    }

    public void PauseGame()
    {
        // With m_pauseGlobalTime off, only the shared flag changes here.
        GlobalSettings.isPaused._ = true;
        
        if (m_pauseGlobalTime)
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }

    }

    public void ResumeGame()
    {
        GlobalSettings.isPaused._ = false;

        if (m_pauseGlobalTime)
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }
}
