using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;

/// <summary>
/// One-step chain action that swaps the image's sprite and finishes straight away.
/// </summary>
public class SetImageOnPlay : PlayAndComplete
{
    public Image m_target;
    public Sprite m_image;

    /// <summary>
    /// Sets the m_target image sprite
    /// </summary>
    public override void Play()
    {
        m_target.sprite = m_image;
        Complete();
    }
}
