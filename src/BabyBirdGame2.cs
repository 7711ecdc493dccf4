/*
 * Runs a tap-to-hatch mini-game on three eggs. Awake preloads the voice clips, finds or adds the
 * Disposer and ActionChain, and randomly picks which egg hides the turtle, reordering the
 * character, hatch-sound and voice arrays so each index matches one egg. Play connects the
 * inactivity signal and each tap tracker, then turns input on. Each accepted tap advances the
 * egg's material until its tracker's count reaches the threshold. The egg then opens, and input
 * stays off until the hatch animation signals back, so only one egg hatches at a time. After the
 * last egg the outro voice plays and Complete is called, and opening the turtle's egg first
 * records a reward.
 */
using System;
using UnityEngine;

/*
 * This mechanic detects how many taps have been performed on each egg.
 */

public class BabyBirdGame2 : PlayAndComplete
{
     /// <summary>
     /// Indexed by egg position after RandomizeTurtlePosition; the entry that starts at index 2 is
     /// the one moved to the turtle's egg.
     /// </summary>
     private string[] _eggOpenedVO = new string[]{"Rocky/rocky_74_4", "Rocky/rocky_74_5", "Rocky/rocky_74_6"};
    private string[] _endGameVO = new string[]{"Rocky/rocky_74_9"};
    private string _inactiveVO = "Rocky/rocky_74_8";
    /// <summary>
    /// With 3, taps one and two swap the egg to m_eggMaterials[1] and [2], and the third tap opens
    /// it, so the material array needs at least three entries.
    /// </summary>
    private int _numTapsNeededToOpenEgg = 3;

    /// <summary>
    /// Counts opened eggs, not which egg; it is 0 only while the first egg is opening, and
    /// EggOpenedAniComplete compares it with m_eggs.Length to decide whether to end.
    /// </summary>
    int _currentEggIndex; // launch eggs as they are hatched
    int _turtleIndex;

    /// <summary>
    /// Set up in the Inspector as pairs, parrot at i*2 and turtle at i*2+1; RandomizeTurtlePosition
    /// replaces it with one entry per egg.
    /// </summary>
    public GameObject[] m_eggCharacters; // the eggs that are tapped will be replaced with their parrot or turtle counterpart
    public GameObject[] m_eggs; // the main eggs that the user taps on
    public Material[] m_eggMaterials;
    public ParticleSystem[] m_eggParticleBurst;
    public RapidTapTracker[] m_rapidTapTrackers; // tracks the number of taps for each egg

    public AudioClip m_awardChimeSFX;
    public AudioClip m_eggTapSFX;
    public AudioClip m_eggOpenSFX;
    public AudioClip m_parrotHatchSFX;
    public AudioClip m_turtleHatchSFX;
    /// <summary>
    /// Overwritten per egg in RandomizeTurtlePosition, so it needs at least m_eggs.Length slots.
    /// </summary>
    public AudioClip[] m_eggCharacterHatchSFX;

    public SoundFXPlayer m_soundFx;

    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    protected InactiveSignaler _inactiveSignaler;
    protected com.bravavel.util.SignalConnection _inactivitySignal;
    protected bool _active, _outroPlayed, _rewardEarned;
    protected com.bravavel.util.Signal _endTutorialSignal = new com.bravavel.util.Signal();

    public com.bravavel.util.Signal EndTutorialSignal {
        get {return _endTutorialSignal;}
        }

    private void Awake() {
        // preload all the sfx
        for (int i = 0; i < _eggOpenedVO.Length; i++)
            m_soundFx.LoadAudioClipLocalizable(_eggOpenedVO[i], _eggOpenedVO[i], 1.0f);
        for (int i = 0; i < _endGameVO.Length; i++)
            m_soundFx.LoadAudioClipLocalizable(_endGameVO[i], _endGameVO[i], 1.0f);
        m_soundFx.LoadAudioClipLocalizable(_inactiveVO, _inactiveVO, 1.0f);

        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
        if ( ! _disposer)
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

        _chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
        if ( ! _chain)
            _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();

       // Runs in Awake, before Play connects any tap, so every lookup by egg index already sees
       // the reordered arrays.
       RandomizeTurtlePosition();

        _inactiveSignaler = gameObject.GetComponent<InactiveSignaler>();
    }

    public override void Play() {
        _inactivitySignal = _inactiveSignaler.InactiveSignal.connect(HandleInactivity);
        // Each tracker gets its own wrapper because the signal carries no index.
        _disposer.connect(m_rapidTapTrackers[0].tappedSignal, Egg0Tapped);
        _disposer.connect(m_rapidTapTrackers[1].tappedSignal, Egg1Tapped);
        _disposer.connect(m_rapidTapTrackers[2].tappedSignal, Egg2Tapped);

        EnableMechanic();
    }

    /*
     * Randomize turtle position
     */
    private void RandomizeTurtlePosition() {
        // The integer overload excludes the upper bound, so the result is 0 to m_eggs.Length - 1.
        _turtleIndex = UnityEngine.Random.Range(0, m_eggs.Length);
        // Keep VO in synch with locations
        string vo = _eggOpenedVO[_turtleIndex];
        // Swaps the turtle's slot with slot 2; for a turtle at 0, entries 0 and 2 trade places,
        // and at 2 nothing changes.
        _eggOpenedVO[_turtleIndex] = _eggOpenedVO[2];
        _eggOpenedVO[2] = vo;

        GameObject[] eggCharacters = new GameObject[m_eggs.Length];
        bool isTurtle;
        for (int i = 0; i < m_eggs.Length; i++) {
            isTurtle = (_turtleIndex == i);
            // For egg 1 holding the turtle this takes m_eggCharacters[3]; otherwise
            // m_eggCharacters[2].
            eggCharacters[i] = m_eggCharacters[i * 2 + (isTurtle ? 1 : 0)];
            m_eggCharacterHatchSFX[i] = isTurtle ? m_turtleHatchSFX : m_parrotHatchSFX;
            if (isTurtle) {
                eggCharacters[i].GetComponentInChildren<Animator>().SetInteger("PositionIndex", _turtleIndex);
                Debug.Log("Turtle Position: "+eggCharacters[i].GetComponentInChildren<Animator>().gameObject.name + " index:" + eggCharacters[i].GetComponentInChildren<Animator>().GetInteger("PositionIndex"));
            }
            m_eggCharacters[i * 2].SetActive( ! isTurtle);
            m_eggCharacters[i * 2 + 1].SetActive(isTurtle);
        }
        // After this the paired layout is gone, so the method must run only once.
        m_eggCharacters = eggCharacters;
    }

    private void Egg0Tapped() { EggTapped( 0 ); }
    private void Egg1Tapped() { EggTapped( 1 ); }
    private void Egg2Tapped() { EggTapped( 2 ); }

    private void EnableMechanic() {
        _active = true;
        _inactiveSignaler.Running = true;
    }

    private void EggTapped(int eggIndex) {
        if ( ! _active) return;

        // Only accepted taps restart the idle countdown; taps while input is off are ignored
        // above.
        _inactiveSignaler.ResetTimer();
        // numTaps is the tracker's own count, read after it emits, so the first tap reads 1.
        if (m_rapidTapTrackers[eggIndex].numTaps >= _numTapsNeededToOpenEgg) {
            m_soundFx.PlaySoundFXOneShot(m_eggOpenSFX, 1.0f);
            EggOpened(eggIndex);
        } else {
            m_eggs[eggIndex].GetComponent<Renderer>().material = m_eggMaterials[m_rapidTapTrackers[eggIndex].numTaps];
            m_soundFx.PlaySoundFXOneShot(m_eggTapSFX, 1.0f);
        }
    }

    private void EggOpened(int eggIndex) {
        // Blocks taps and idle hints on every egg until EggOpenedAniComplete re-enables them.
        _active = false;
        _inactiveSignaler.Running = false;
        GetComponent<BabyBirdTutorial2>().Stop(false);
        m_soundFx.PlaySoundFX(_eggOpenedVO[eggIndex], false, 1f, true);
        m_soundFx.PlaySoundFXOneShot(m_awardChimeSFX, 1.0f);
        m_soundFx.PlaySoundFXOneShot(m_eggCharacterHatchSFX[eggIndex], 1.0f);

        m_eggParticleBurst[eggIndex].Play();
        m_eggs[eggIndex].SetActive(false);
        GameObject eggCharacter = m_eggCharacters[eggIndex];
        eggCharacter.SetActive(true);
        eggCharacter.GetComponentInChildren<Animator>().SetTrigger("PopOut");
        // once() drops the connection after the first emission, so a replayed animation tag can't
        // re-enter the flow.
        _disposer.add(eggCharacter.GetComponent<EmitSignalOnMecanimTag>().MecanimSignal.connect(EggOpenedAniComplete).once());
        // The reward needs the turtle's egg to be the first one opened.
        if (_currentEggIndex == 0 && eggIndex == _turtleIndex) { _rewardEarned = true; }
        _currentEggIndex++;
    }

    private void EggOpenedAniComplete() {
        if (_currentEggIndex >= m_eggs.Length)
            PlayOutro();
        else
            EnableMechanic();
    }

    protected void PlayOutro()
    {
        if (_outroPlayed) return;
        _outroPlayed = true;
        _active = false;
        _inactiveSignaler.Running = false;
        _chain.stopAll();
        PlayOutroVO();
    }

    protected void PlayOutroVO()
    {
        // Polls every 0.2 s until the egg-opened voice finishes, then waits 0.4 s, plays the
        // closing line and ends.
        if (m_soundFx.IsMainSoundPlaying()) {
            LeanTween.delayedCall(0.2f, PlayOutroVO);
        } else {
            _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
                new com.bravavel.ActionChain.Delay(0.4f),
                new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_endGameVO[0]), 1.0f, false),
                new com.bravavel.ActionChain.CallFunction(EndGame)))
            );
        }
    }

    protected void EndGame() {
        // Disconnects the inactivity handler so no hint can start after Complete.
        _inactivitySignal.dispose();
        _chain.stopAll();
        if (_rewardEarned) { GlobalSettings.rewardEarnedState[RescueRewards.MysteryEgg] = true; }
        Complete();
    }

    protected void HandleInactivity(bool firstTime)
    {
        _inactiveSignaler.Running = false;
        // Points the tutorial hand at the first egg still shown; if all are hidden, the previous
        // target is kept.
        for (int i = 0; i < m_eggs.Length; i++) {
            if (m_eggs[i].activeSelf) {
                GetComponent<BabyBirdTutorial2>().m_eggTapCollider = m_eggs[i];
                break;
            }
        }

        // The idle timer stays off while the voice and hand hint play together, and is turned back
        // on only after both finish.
        _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
            new com.bravavel.ActionChain.Parallel(
                new com.bravavel.ActionChain.PlaySound(m_soundFx.GetClip(_inactiveVO), 1.0f, false),
                new com.bravavel.ActionChain.CallFunction(()=>{GetComponent<BabyBirdTutorial2>().ShowHandGraphicSequence();})
            ),
            new com.bravavel.ActionChain.CallFunction(()=>{_inactiveSignaler.Running = true;})))
        );
    }
}
