/*
 * Plays a cutscene that completes once two events have fired: the PlayAll audio sequence finishing
 * and the camera animation finishing. Play resets the count, connects both to IncrementComplete,
 * assigns and starts the audio clips, and links the fish animation's end to ScatterFish. Complete
 * disposes the two counted connections and sets the static hasCompleted flag.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;
using com.bravavel.ActionChain;

public class SeaChickenMissionIntroCutscene : PlayAndComplete
{
    private int _completedCount;
    public PlayAll m_playAll;
    public AudioClip[] m_audioClips;
    public GameObject m_camera;
    public GameObject m_fish;

    public static bool hasCompleted = false;

    private List<SignalConnection> _signalConnections = new List<SignalConnection>();
 
    public override void Play()
    {
        Debug.Log("Playing Sea Chicken Mission Intro Cutscene");
        _completedCount = 0;
        // Only the two counted connections are kept for disposal in Complete.
        _signalConnections.Add(m_playAll.CompletedSignal.connect(IncrementComplete, false));
        m_playAll.m_audioClips = m_audioClips;
        m_playAll.Play();
        _signalConnections.Add(m_camera.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(IncrementComplete, false));
        m_fish.GetComponent<GenericAnimationComplete>().aniCompleteSignal.connect(ScatterFish, false);
    }

    protected void IncrementComplete()
    {
        _completedCount++;
        // The count is not kept per source, so two firings of one signal also reach two.
        if(_completedCount == 2)
            Complete();
    }

    protected override void Complete()
    {
        foreach (SignalConnection connection in _signalConnections)
        {
            connection.dispose();
        }
        _signalConnections.Clear();
        Debug.Log("Sea Chicken Mission Intro Completed");
        hasCompleted = true;
        base.Complete();
    }

    protected void ScatterFish()
    {
        m_fish.transform.FindChild("SchoolOfFish").GetComponent<Animator>().SetBool("scatter", true);
    }
}
