/*
 * Plays a two-line voice introduction and then reports completion. Awake picks one line at random
 * from each pair, preloads both, and finds or adds the Disposer and ActionChain. Play queues the
 * lines back to back on the sound player's audio source, then calls Complete. Stop halts the chain
 * and the audio source before the base Stop.
 */
using UnityEngine;

public class MapTutorialLevelComplete : PlayAndComplete {
    private static string[] INTRO1 = { "Ryder/ryder_10_11", "Ryder/ryder_10_12" };
    private static string[] INTRO2 = { "Ryder/ryder_10_14", "Ryder/ryder_10_19" };

    public SoundFXPlayer m_soundFx;

    protected com.bravavel.util.Disposer _disposer;
    protected com.bravavel.ActionChain.ActionChain _chain;
    protected AudioClip _intro1VO;
    protected AudioClip _intro2VO;

    private void Awake() {
        // preload all the sfx
        string selectedIntro1 = INTRO1[Random.Range(0,INTRO1.Length)];
        string selectedIntro2 = INTRO2[Random.Range(0,INTRO2.Length)];
        m_soundFx.LoadAudioClipLocalizable(selectedIntro1, selectedIntro1, 1.0f);
        m_soundFx.LoadAudioClipLocalizable(selectedIntro2, selectedIntro2, 1.0f);
        _intro1VO = m_soundFx.GetClip(selectedIntro1);
        _intro2VO = m_soundFx.GetClip(selectedIntro2);

        _disposer = gameObject.GetComponent<com.bravavel.util.Disposer>();
        if ( ! _disposer)
            _disposer = gameObject.AddComponent<com.bravavel.util.Disposer>();

        _chain = gameObject.GetComponent<com.bravavel.ActionChain.ActionChain>();
        if ( ! _chain)
            _chain = gameObject.AddComponent<com.bravavel.ActionChain.ActionChain>();
    }

    public override void Play() {
        _disposer.add(_chain.run(new com.bravavel.ActionChain.Sequence(
            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, _intro1VO, 1.0f, false),
            new com.bravavel.ActionChain.PlaySound(m_soundFx.m_audioSource, _intro2VO, 1.0f, false),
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
