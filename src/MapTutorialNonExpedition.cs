/*
 * Plays a two-line voice introduction, a fixed first line followed by one picked at random from a
 * pair in Awake, then calls Complete. Awake also finds or adds the Disposer and ActionChain. Both
 * lines play in order on the sound player's audio source, and Stop halts the chain and the audio
 * source before the base Stop.
 */
using UnityEngine;

public class MapTutorialNonExpedition : PlayAndComplete {
    private static string[] INTRO2 = { "Ryder/ryder_8_2", "Ryder/ryder_8_3" };
    private const string INTRO1 = "Ryder/ryder_8_1";

    public SoundFXPlayer m_soundFx;

    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    protected AudioClip _rescueVO;

    private void Awake() {
        // preload all the sfx
        m_soundFx.LoadAudioClipLocalizable(INTRO1, INTRO1, 1.0f);
        // The random pick happens once in Awake, so replaying Play on the same instance repeats
        // the same second line.
        string selectedRescue = INTRO2[Random.Range(0,INTRO2.Length)];
        m_soundFx.LoadAudioClipLocalizable(selectedRescue, selectedRescue, 1.0f);
        _rescueVO = m_soundFx.GetClip(selectedRescue);

        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
        if ( ! _disposer)
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

        _chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
        if ( ! _chain)
            _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
    }

    public override void Play() {
        _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, m_soundFx.GetClip(INTRO1), 1.0f, false),
            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, _rescueVO, 1.0f, false),
            new com.bravavel.ActionChain.CallFunction(Complete)))
        );
    }

    public override void Stop(bool triggerComplete) {
        // Stopping the chain first keeps its final Complete step from running after Stop.
        _chain.stopAll();
        m_soundFx.m_audioSource.Stop();
        base.Stop(triggerComplete);
    }
}
