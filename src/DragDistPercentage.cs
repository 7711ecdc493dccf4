/*
 * Measures how far the first touch travels in screen pixels across physics steps, optionally only
 * while it is over a given collider, and reports progress toward a goal distance through signals.
 * InputDown fires when a touch begins being counted, InputUp when it stops, Changed with the 0–1
 * fraction on each later step, and Complete on each step once the capped total reaches the goal.
 */
using UnityEngine;
using com.bravavel.util;

public class DragDistPercentage : MonoBehaviour
{
    public Collider m_InputArea;
    public Camera m_ViewCamera;
    public float m_goalDistance = 10000.0f;

    /// <summary>
    /// Sentinel meaning no usable touch, compared by exact equality in FixedUpdate.
    /// </summary>
    protected Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);
    protected Signal _inputUp = new Signal();
    protected Signal _inputDown = new Signal();
    protected Signal<float> _changed = new Signal<float>();
    protected Signal _complete = new Signal();
    protected float _totalDist = 0.0f;
    protected Vector2 _lastInput;
    protected bool _prevInput = false;

    public Signal InputUp
    {
        get { return _inputUp; }
    }

    public Signal InputDown
    {
        get { return _inputDown; }
    }

    public Signal<float> Changed
    {
        get { return _changed; }
    }

    public Signal Complete
    {
        get { return _complete; }
    }
    
    void FixedUpdate()
    {
        Vector2 inputPosition = GetInputPosition();

        if ( inputPosition == _noInputPosition )
        {
            if ( _prevInput )
            {
                _inputUp.emit();
                _prevInput = false;
            }

            return;
        }

        if ( !_prevInput )
        {
            _prevInput = true;
            // The first sample only records the position, so no distance is added on touch down.
            _lastInput = inputPosition;
            _inputDown.emit();
        }
        else
        {
            Vector2 inputDelta = inputPosition - _lastInput;
            _lastInput = inputPosition;

            // Capped at the goal: with goal 100, total 95 and a 10-pixel move, the total becomes
            // 100 and Percentage returns 1.
            _totalDist = Mathf.Min( _totalDist + inputDelta.magnitude, m_goalDistance );
            float percentage = Percentage();

            _changed.emit( percentage );

            // Once the cap is hit this equality holds, so Complete fires again on every later step
            // while the touch is still counted.
            if ( _totalDist == m_goalDistance )
            {
                _complete.emit();
            }
        }
    }

    Vector2 GetInputPosition()
    {
        Vector2 inputPosition = _noInputPosition;

        if ( Input.touchCount > 0 )
        {
            if ( m_InputArea == null )
            {
                inputPosition = Input.GetTouch(0).position;
            }
            else
            {
                RaycastHit hitInfo;
                Ray ray = m_ViewCamera.ScreenPointToRay( Input.GetTouch( 0 ).position );
                // A ray that hits nothing leaves the sentinel in place, the same as hitting
                // another collider.
                if ( Physics.Raycast( ray, out hitInfo, 100000.0f ) )
                {
                    if ( hitInfo.collider == m_InputArea )
                    {
                        inputPosition = Input.GetTouch(0).position;
                    }
                    else
                    {
                        inputPosition = _noInputPosition;
                    }
                }
            }
        }

        return inputPosition;
    }

    public float Percentage()
    {
        return _totalDist / m_goalDistance;
    }

    /// <summary>
    /// Clears only the distance; the touch state and last position are kept.
    /// </summary>
    public void Reset()
    {
        _totalDist = 0.0f;
    }
}
