/*
 * Shows dashes in proportion to the line-draw progress. Each dash covers 1/N of the progress, and
 * the visible count is rounded up. If the line draw is missing, every dash gets Show(false) and
 * the component disables itself.
 */
using UnityEngine;
using com.bravavel.ActionChain;
using com.bravavel.util;

public class RaycastLineDrawArrow : MonoBehaviour
{
    private float _dashDelta;
    private int _showingDashes;

    public RaycastLineDraw m_lineDraw;
    public TutorialHand[] m_dashes;

    private void OnEnable()
    {
        _showingDashes = 0;
        _dashDelta = 1f / m_dashes.Length;
    }

    private void Update()
    {
        if(m_lineDraw != null)
        {
            // For example, with 5 dashes (0.2 each) and progress 0.45, ceil(2.25) gives 3 dashes.
            var neededDashes = Mathf.CeilToInt(m_lineDraw.m_percentComplete / _dashDelta);
            if(neededDashes != _showingDashes)
            {
                if(neededDashes < _showingDashes)
                {
                    var numToHide = _showingDashes - neededDashes;
                    // The loop hides indices from _showingDashes down to neededDashes inclusive,
                    // and the bounds check skips any index past the array. For example, going from
                    // 3 showing to 1 needed visits 3, 2 and 1, which leaves only dash 0 visible.
                    for (var i = _showingDashes; i >= _showingDashes - numToHide && i >= 0; i--)
                    {
                        if(i < m_dashes.Length)
                        {
                            m_dashes[i].Hide(true);
                        }
                    }
                }
                else
                {
                    // Only the newly needed indices are shown, from the old count up to the new
                    // count minus one.
                    for (var i = _showingDashes; i < neededDashes && i < m_dashes.Length; i++)
                    {
                        m_dashes[i].Show(true);
                    }
                }

                _showingDashes = neededDashes;
            }
        }
        else
        {
            foreach(var dash in m_dashes)
            {
                dash.Show(false);
            }

            enabled = false;
        }
    }
}
