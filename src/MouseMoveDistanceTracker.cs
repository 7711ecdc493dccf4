using UnityEngine;

/// <summary>
/// Tracks how far the input has moved from the input point
/// </summary>
public class MouseMoveDistanceTracker : MonoBehaviour {
	
    /// <summary> The start point of the mouse input </summary>
	private Vector2 _originalInputPosition;

    /// <summary> The input location from the last frame </summary>
	private Vector2 _previousInputPosition;

    /// <summary> The input location from the this frame </summary>
	private Vector2 _currentInputPosition;

    /// <summary> Is this updating X and Y location </summary>
	private bool _running;

    /// <summary> Marks that there is no input </summary>
	private Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);

    /// <summary> Distance moved since the input started </summary>
    public Vector2 dxdyOrigin
    {
        // Gives zero while nothing is held, since all three positions start at zero and OnMouseUp
        // sets them to the same value.
        get
        {
            return _currentInputPosition - _originalInputPosition;
        }
    }

    /// <summary> Distance moved since the last frame </summary>
    public Vector2 dxdyUpdate
    {
        get { return _currentInputPosition - _previousInputPosition; }
    }

    public bool running
    {
        get { return _running; }
    }

    /// <summary> Set running to false </summary>
	private void OnEnable() {		
		_running = false;
	}
	
    /// <summary> Update values </summary>
	private void LateUpdate() {
		if (!_running) 
		{
			return;
		}
		
		_previousInputPosition = _currentInputPosition;
		_currentInputPosition = GetInputPosition();
	}
	
    /// <summary> Calculate starting values </summary>
	private void OnMouseDown() {		
		_originalInputPosition = GetInputPosition();
		_previousInputPosition = _originalInputPosition;
		_currentInputPosition = _originalInputPosition;
		_running = true;
	}
	
    /// <summary> Clear values </summary>
	private void OnMouseUp() {
		_running = false;
		// Reset to the release point so dxdyOrigin and dxdyUpdate read zero until the next press.
		_originalInputPosition = GetInputPosition();
		_previousInputPosition = _originalInputPosition;
		_currentInputPosition = _originalInputPosition;
	}
	
    /// <summary> Retrieve input point, using the touch unity api, else the mouse </summary>
	private Vector2 GetInputPosition() {	
		if(Input.touchCount > 0) {
			return Input.GetTouch(0).position;
		} else {
			return Input.mousePosition;
		}
	}
}
