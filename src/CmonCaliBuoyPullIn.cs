/*
 * Reels a buoy toward a destination one tap at a time. On enable it resets the buoy's rotation and
 * the tap counter, splits the straight line from the buoy to the destination into
 * m_tapsRequiredToReelInBuoy evenly spaced points, and listens to the tap tracker. Each tap tweens
 * the buoy to the next point, with an encouragement line once near halfway. The tap after the
 * counter reaches zero sends the buoy to the destination, emits buoyReelInCompleteSignal when that
 * tween ends, and disables the component, whose OnDisable hides the tracker and disconnects it.
 */
using UnityEngine;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class CmonCaliBuoyPullIn : MonoBehaviour {
    public Signal buoyReelInCompleteSignal = new Signal();
    public SoundFXPlayer m_soundFXPlayer;
    public AudioClip m_buoyReelSFX;
    public GameObject m_buoy;
    public GameObject m_buoyDestination;
    public int m_tapsRequiredToReelInBuoy = 20;
    public RapidTapTracker m_tapTracker;
    public ParticleSystem m_waterParticles;
    public float m_stepAniDuration = 0.1f;
    public bool m_playHalfwayVO = true;

    private Vector3 _buoyStepSize;
    private Vector3[] _buoyStepPositions;
    private int _numTapsRemaining;
    private string[] _zumaEncourageVO = {"Zuma/zuma_19_1", "Zuma/zuma_59_1"};
    private Disposer _disposer;
    private SignalConnection _reelInStepSignalConnection;

    private void Awake () {
        _disposer = gameObject.AddComponent<Disposer>();
        if (m_playHalfwayVO) {
            for (int i = 0; i < _zumaEncourageVO.Length; i++)
                m_soundFXPlayer.LoadAudioClipLocalizable(_zumaEncourageVO[i], _zumaEncourageVO[i], 1.0f);
        }
    }

    private void OnEnable () {
        m_buoy.transform.rotation = new Quaternion();
        _numTapsRemaining = m_tapsRequiredToReelInBuoy;
        SetupReelInStepPositions();
        m_tapTracker.gameObject.SetActive(true);
        _reelInStepSignalConnection = m_tapTracker.tappedSignal.connect(ReelInStep);
    }

    private void SetupReelInStepPositions () {
        Vector3 buoyCurrentOffset = m_buoy.transform.position;
        Vector3 buoyTargetOffset = m_buoyDestination.transform.position;
        // With the buoy at (0,0,0), destination (0,0,-10) and 20 taps, the step is (0,0,0.5) and
        // the points run from (0,0,0) to (0,0,-9.5); the last leg is left to BuoyReelInComplete.
        _buoyStepSize = (buoyCurrentOffset - buoyTargetOffset)/m_tapsRequiredToReelInBuoy;
        _buoyStepPositions = new Vector3[m_tapsRequiredToReelInBuoy];
        for(int i = 0; i < m_tapsRequiredToReelInBuoy; i++)
            _buoyStepPositions[i] = buoyCurrentOffset - _buoyStepSize * i;
    }

    private void OnDisable () {
        m_tapTracker.gameObject.SetActive(false);
        _reelInStepSignalConnection.dispose();
    }

    public void ReelInStep () {
        // For 20 taps the counter reaches zero after tap 20, so tap 21 completes the reel-in.
        if (_numTapsRemaining == 0) {
            BuoyReelInComplete();
        } else {
            // The counter before this tap is 21 minus the tap number, so with 20 taps the check
            // matches 9 on tap 12; odd counts use integer division.
            if (m_playHalfwayVO && _numTapsRemaining == m_tapsRequiredToReelInBuoy / 2 - 1)
                m_soundFXPlayer.PlayRandomFX(_zumaEncourageVO, false, 1.0f, true);
            m_soundFXPlayer.PlaySoundFXOneShot(m_buoyReelSFX, 0.5f);
            if(m_waterParticles != null)
                m_waterParticles.Play();
            // Cancels the running step tween so rapid taps always head to the newest point instead
            // of stacking moves.
            LeanTween.cancel(m_buoy);
            LeanTween.move(m_buoy, _buoyStepPositions[m_tapsRequiredToReelInBuoy - _numTapsRemaining], m_stepAniDuration);
            _numTapsRemaining--;
        }
    }

    public void BuoyReelInComplete () {
        LeanTween.cancel(m_buoy);
        LeanTween.move(m_buoy, m_buoyDestination.transform.position, m_stepAniDuration).setOnComplete(buoyReelInCompleteSignal.emit);
        // Disabling runs OnDisable, so later taps no longer reach ReelInStep.
        this.enabled = false;
    }
}
