/*
 * Shows the tutorial hand and completes in the same call, so a chain does not wait on the hand.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class ShowTutorialHandOnPlay : PlayAndComplete 
{
    public TutorialHand m_target;

    /// <summary>
    /// Sets the m_target active
    /// </summary>
    public override void Play()
    {
        m_target.Show(false);
        Complete();
    }
}
