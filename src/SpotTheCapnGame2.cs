/*
 * Runs the second phase. Play swaps the materials on child MaterialSwappers, fades the goggles out
 * over 0.2 seconds and turns on the blob shadows. Drag progress from 0 to 1 sets the spotlight
 * intensity and the whistle pitch. Releasing input stops the whistle after 0.1 seconds unless more
 * drag change arrives first. Completing the drag ends the game with a closing voice line and then
 * Complete, and inactivity prompts repeat until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class SpotTheCapnGame2 : PlayAndComplete
{
    protected const string TOUCH = "Chase/chase_98_3";
    protected const string INACTIVE = "Ryder/ryder_99_5";
    protected const string END1 = "Chase/chase_99_4";

    public SoundFXPlayer m_soundFx;

    public Light m_spotLight;
    public float m_endLightIntensity;
    public DragDistPercentage m_dragDistance;
    public CanvasGroup m_goggleGroup;
    public GameObject[] m_blobShadows;
    public GameObject m_circleImage;

    public AudioSource m_whistleSource;

    protected Disposer _disposer;
    protected ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;
    protected SignalConnection _inactivitySignal;

    protected bool _active;
    /// <summary>
    /// The array is filled with MaterialSwapper components, which the foreach in Play casts back.
    /// </summary>
    protected Component[] m_materialSwappers;
    protected SignalConnection _inputDownConnection;
    protected SignalConnection _inputUpConnection;

    protected float _initWhistlePitch;

    protected Signal _endTutorialSignal = new Signal();
    public Signal EndTutorialSignal { get { return _endTutorialSignal; } }

    void Awake()
    {
        m_soundFx.LoadAudioClipLocalizable(TOUCH, TOUCH, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(INACTIVE, INACTIVE, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(END1, END1, 1.0f);

        _disposer = gameObject.GetComponent<Disposer>();
        if (!_disposer)
            _disposer = gameObject.AddComponent<Disposer>();

        _chain = gameObject.GetComponent<ActionChain>();
        if (!_chain)
            _chain = gameObject.AddComponent<ActionChain>();

        m_materialSwappers = GetComponentsInChildren<MaterialSwapper>();

        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
        _initWhistlePitch = m_whistleSource.pitch;
    }

    void Start()
    {
        _disposer.connect<float>(m_dragDistance.Changed, HandleDragChange);
        _disposer.connect(m_dragDistance.Complete, HandleDragComplete);

        // These connections are kept separately so EndGame can drop input handling while the other
        // _disposer connections stay in place.
        _inputDownConnection = m_dragDistance.InputDown.connect(HandleInputDown, false);
        _inputUpConnection = m_dragDistance.InputUp.connect(HandleInputUp, false);
    }

    public override void Play()
    {
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity, false);
        _active = true;

        foreach (MaterialSwapper swap in m_materialSwappers)
        {
            swap.Swap();
        }

        LeanTween.value(m_goggleGroup.gameObject, 1.0f, 0.0f, 0.2f).setOnUpdate(
            (float val) =>
            {
                m_goggleGroup.alpha = val;
                // The goggle object is deactivated once the fade reports an alpha of 0.
                if(val == 0)
                {
                    m_goggleGroup.gameObject.SetActive(false);
                }
            });

        foreach (GameObject go in m_blobShadows)
        {
            go.SetActive(true);
        }
    }

    protected void HandleDragChange(float val)
    {
        // Any pending delayed stop is cancelled, so the whistle keeps going while the drag
        // changes. The stop is started and stopped by the same method name.
        StopCoroutine("StopWhistle");

        // Intensity scales linearly with progress. For example, an end intensity of 8 at 0.5 gives
        // 4.
        m_spotLight.intensity = (m_endLightIntensity * val);
        m_whistleSource.enabled = true;
        // Pitch moves linearly from its starting value to 3. For example, a start of 1 at progress
        // 0.5 gives 2.
        m_whistleSource.pitch = _initWhistlePitch + (3 - _initWhistlePitch) * val;
        if(!m_whistleSource.isPlaying)
        {
            m_whistleSource.Play();
        }
    }

    protected void HandleDragComplete()
    {
        EndGame();
    }

    protected void HandleInputDown()
    {
        if (m_soundFx.m_audioSource.isPlaying == false)
        {
            m_soundFx.PlaySoundFX(TOUCH, true, 1.0f, false);
        }
    }

    protected void HandleInputUp()
    {
        // The stop is delayed, so a drag change within 0.1 seconds keeps the whistle playing.
        StartCoroutine("StopWhistle");
    }

    protected IEnumerator StopWhistle()
    {
        yield return new WaitForSeconds(0.1f);
        m_whistleSource.Stop();
    }

    protected void EndGame()
    {
        // Input and the whistle are shut off, and the inactivity timer and pending sequences are
        // stopped, before the closing line is queued.
        m_whistleSource.enabled = false;
        m_dragDistance.enabled = false;
        _inputDownConnection.dispose();
        _inputUpConnection.dispose();
        m_circleImage.SetActive(false);
        _inactiveSignaler.Running = false;
        _inactivitySignal.dispose();
        _chain.stopAll();

        _disposer.add(_chain.run(
            new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(END1), 1.0f, false),
                new CallFunction(Complete)
                )));
    }

    protected void HandleInactivity(bool firstTime)
    {
        // After the prompt plays, the signaler is restarted so it can fire again.
        _disposer.add(_chain.run(
            new Sequence(
                new PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INACTIVE), 1.0f, false),
                new CallFunction(() => { _inactiveSignaler.Running = true; })
                )));
    }
}
