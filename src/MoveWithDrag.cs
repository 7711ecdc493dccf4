using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Drag things without the use of a selection. This performs its raycast everyframe (not just when a click occurs). supports the Touch api.
/// </summary>
public class MoveWithDrag : MonoBehaviour
{
    #region Public Variables

    /// <summary>Allow dragging along x axis</summary>
    public bool m_dragX = true;

    /// <summary>Allow dragging along y axis</summary>
    public bool m_dragY = true;

    /// <summary>Allow dragging along z axis</summary>
    public bool m_dragZ = true;

    /// <summary>Camera to use for raycasting.</summary>
    public Camera m_camera;

    /// <summary>Used to limit what objects can by raytested. Restricts the processing time.</summary>
    public LayerMask m_layerMask;

    /// <summary>The object that will be moved around</summary>
    public Transform m_target;

    /// <summary>
    /// Defines limits that the position will be clamped to
    /// </summary>
    public Bounds m_bounds;

    #endregion

    #region Private Variables

    /// <summary>Used to track the last raycasthit (needed to calculate how far to move the objec</summary>
    private RaycastHit _lastHit;

    /// <summary>
    /// The drag start.
    /// </summary>
    private Signal _dragStart;

    /// <summary>
    /// The drag end.
    /// </summary>
    private Signal _dragEnd;

    /// <summary>Our last frame was valid input.</summary>
    private bool _prevInput;

    /// <summary> Marks that there is no input</summary>
    private Vector2 _noInputPosition = new Vector2(float.MinValue, float.MinValue);
    private Vector3 _offset = Vector3.zero;

    #endregion

    #region Properties

    /// <summary>
    /// Dispatched every time a drag motion begins
    /// </summary>
    public Signal dragStart {
        get { return _dragStart; }
    }

    /// <summary>
    /// Dispatched every time a drag motion ends
    /// </summary>
    public Signal dragEnd {
        get { return _dragEnd; }
    }

    #endregion

    #region  Lifecycle Methods


    /// <summary>
    /// Instantiate public objects.
    /// </summary>
    void Awake()
    {
        _dragStart = new Signal();
        _dragEnd = new Signal();
    }

    /// <summary>
    /// Process all the things! This is using fixed since there are raycasts involved and just performs better there.
    /// Has support for the Touch api.
    /// </summary>
    void FixedUpdate()
    {
        Vector2 inputPosition = GetInputPosition();
        // With no touch, GetInputPosition returns the sentinel, so a drag in progress ends on that
        // step.
        if (inputPosition != _noInputPosition)
        {
            Ray ray = m_camera.ScreenPointToRay(inputPosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_layerMask))
            {
                //Mouse held
                if(!_prevInput)
                {
                    _prevInput = true;
                    _lastHit = hit;
                    _dragStart.emit();
                }
                //drag active
                else
                {                 
                    // Moves by the change in hit point, not to the hit point, so the grab offset
                    // is kept.
                    Vector3 dxdyz = hit.point - _lastHit.point;
                    if (!m_dragX)
                    {
                        dxdyz.x = 0;
                    }
                    if (!m_dragY)
                    {
                        dxdyz.y = 0;
                    }
                    if (!m_dragZ)
                    {
                        dxdyz.z = 0;
                    }
                    // Taken before bounds clamping, so the next delta is measured from the real
                    // hit and not the clamped spot.
                    _lastHit = hit;
                    m_target.position += dxdyz;

                    // Bounds with zero extents mean no limit; any nonzero extent turns on
                    // clamping.
                    if (m_bounds.extents != Vector3.zero)
                    {
                        if ( !m_bounds.Contains(m_target.position ))
                        {
                            m_target.position = m_bounds.ClosestPoint(m_target.position);
                        }
                    }
                    
                }
            }
            //Input is no longer over a valid location, so the drag ends
            else 
            {
                // A ray leaving the layer mask ends the drag, even while the finger is still down.
                if (_prevInput)
                {
                    _dragEnd.emit();
                    _prevInput = false;
                }
               
            }
        }
        //The mouse was not held down
        else
        {
            if (_prevInput)
            {
                _dragEnd.emit();
                _prevInput = false;
            }
        }
    }
     
    /// <summary>
    /// Retrieve input point, using the touch unity api
    /// </summary>
    Vector2 GetInputPosition()
    {
        Vector2 v = _noInputPosition;
        if(Input.touchCount > 0) {
            v = Input.GetTouch(0).position;
            return v;
        }
        return v;
    }        

    #endregion Unity Methods

}
