/*
 * Grants the reward only if the target trigger fires before any of the others. Either outcome
 * disables the component, and OnDisable then disposes every connection, so later trigger events
 * are ignored.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class RewardIfFirstTriggerEntered : MonoBehaviour 
{
    public OnTriggerEnterEmitSignal m_target;
    public OnTriggerEnterEmitSignal[] m_others;
    public RescueRewards m_reward = RescueRewards.BeeSleeper;

    Disposer _disposer;

    void Awake()
    {
        _disposer = gameObject.AddComponent<Disposer>();
    }

    void Start()
    {
        _disposer.connect<Collider>(m_target.OnTriggerSignal, Reward);
        foreach(var other in m_others)
        {
            // If another trigger fires first, the component is disabled and the reward becomes
            // unreachable.
            _disposer.connect<Collider>(other.OnTriggerSignal, collider => { enabled = false; });
        }
    }

    private void OnDisable()
    {
        // This drops both the target connection and the other connections, so later triggers have
        // no effect.
        _disposer.dispose();
    }

    private void Reward(Collider c)
    {
        GlobalSettings.rewardEarnedState[m_reward] = true;
        enabled = false;
    }
}
