/*
 * Fades a CanvasGroup menu in or out over a caller-given number of seconds, stepped from Update.
 * FadeIn and FadeOut reset a 0–1 progress value and set a direction flag. Update advances the
 * progress and lerps the alpha. The menu becomes interactable only once fully shown, and it is
 * deactivated once fully hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuFader : MonoBehaviour {

    public Button m_openButton;
    public Button m_closeButton;
    public CanvasGroup m_menu;
    public string m_identifier;
    public SoundFXPlayer m_soundFXPlayer;
    public AudioClip m_fadeAudioClip;
    protected bool _bFadeOut;
    protected bool _bFadeIn;
    protected float _nTime;
    protected float _nTimeScale;

	// Use this for initialization
	void Awake () {
        // The menu starts hidden and unclickable, so the first FadeIn always starts from this
        // state.
        m_menu.interactable = false;
        m_menu.gameObject.SetActive(false);
	}

    public void FadeIn(float nTime)
    {

       if(m_soundFXPlayer != null)
        { m_soundFXPlayer.PlaySoundFXOneShot(m_fadeAudioClip); }
        // Reset values
        _nTime = 0.0f;
        // _nTimeScale is the fade length in seconds and divides each frame's step.
        _nTimeScale = nTime;
        _bFadeIn = true;
        _bFadeOut = false;

        m_menu.alpha = 0.0f;
        m_menu.gameObject.SetActive(true);

        if (m_openButton)
            m_openButton.enabled = false;

        if (m_closeButton)
            m_closeButton.enabled = true;

    }

    public void FadeOut(float nTime)
    {

        if (m_soundFXPlayer != null)
        { m_soundFXPlayer.PlaySoundFXOneShot(m_fadeAudioClip); }

        // Reset values
        _nTime = 0.0f;
        _nTimeScale = nTime;
        _bFadeOut = true;
        _bFadeIn = false;

        // Interaction is cut at the start of a fade-out. A fade-in enables it only when finished.
        m_menu.interactable = false;

        if (m_openButton)
            m_openButton.enabled = true;

        if (m_closeButton)
            m_closeButton.enabled = false;

    }

    void Update()
    {
        if (_bFadeOut)
        {
            // Time.deltaTime is scaled, so the fade stalls while Time.timeScale is 0. For example,
            // with a 0.5 s fade and 0.1 s frames, progress rises by 0.2 per frame and reaches 1
            // after five frames. The clamp makes the exact 1.0 test reachable.
            _nTime = Mathf.Clamp(_nTime + Time.deltaTime / _nTimeScale, 0.0f, 1.0f);
            m_menu.alpha = Mathf.Lerp(1.0f, 0.0f, _nTime);
            
            if (_nTime == 1.0f)
            {
                // FadeIn and FadeOut clear each other's flag, so only the latest fade runs.
                _bFadeOut = false;
                m_menu.gameObject.SetActive(false);
            }
        }
        else if (_bFadeIn)
        {
            _nTime = Mathf.Clamp(_nTime + Time.deltaTime / _nTimeScale, 0.0f, 1.0f);
            m_menu.alpha = Mathf.Lerp(0.0f, 1.0f, _nTime);
            
            if (_nTime == 1.0f)
            {
                _bFadeIn = false;
                m_menu.interactable = true;
            }
        }
    }
}
