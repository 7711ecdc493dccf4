using UnityEngine;
using com.bravavel.util;

/// <summary>
/// Used to move the camera up close to an object. The camera SnapBackToStart script can be used to return the camera to its normal position.
/// </summary>
[RequireComponent(typeof(SnapBackToStart))]
public class MoveToGameObject : MonoBehaviour
{
    /// <summary>
    /// Gets the zoom in complete signal.
    /// </summary>
    /// <value>The zoom in complete signal.</value>
    public Signal ZoomInCompleteSignal { get { return _zoomInCompleteSignal; } }

    /// <summary>
    /// Gets the zoom out complete signal.
    /// </summary>
    /// <value>The zoom out complete signal.</value>
    public Signal ZoomOutCompleteSignal { get { return _zoomOutCompleteSignal; } }

    #region Public Variables

    /// <summary>Time in seconds the move to the target takes</summary>
    public float m_movementTime = 2.0f;

    /// <summary>The offset that is added to the m_target's position(resulting in this gameobject's final position)</summary>
    public Vector3 m_targetOffset;

    /// <summary>
    /// Added to the target position to give the look-at point, so the camera can aim at a spot
    /// other than where it sits.
    /// </summary>
    public Vector3 m_focalOffset;

    #endregion

    #region Private Variables

    private float _curDistance;

    /// <summary>Cashe of the SnapBackToStart script</summary>
    private SnapBackToStart _snapBack;

    /// <summary>Signal dispatched when this object has finished moving to the object </summary>
    private Signal _zoomInCompleteSignal;

    /// <summary>Signal dispatched when snap back script has finished resting this object </summary>
    private Signal _zoomOutCompleteSignal;

    #endregion

    #region Protected Variables

    // This needs to be protected to work with ActionChain
    /// <summary>The target that will be moved toward</summary>
    protected Transform _target;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the target you want to move to
    /// </summary>
    /// <value>The target to move to.</value>
    public Transform Target
    {
        get { return _target; }
        set
        {
            _target = value;
            // Setting null only clears the target; it does not move or reset the camera.
            if( value != null )
            {
                MoveToTarget();
            }
        }
    }

    #endregion

    #region Unitty Methods

    /// <summary>
    /// Cache script references / create instances
    /// </summary>
    void Awake()
    {        
        _snapBack = GetComponent<SnapBackToStart>();
        _zoomInCompleteSignal = new Signal();
        _zoomOutCompleteSignal = _snapBack.snapBackCompleteSignal;
    }

    #endregion

    /// <summary>
    /// Moves to point.
    /// </summary>
    /// <param name="pos">World postion.</param>
    public void MoveToPoint(Vector3 pos )
    {
        // Stores the current pose first, so ResetPosition snaps back to where this move began.
        _snapBack.UpdateStartingData();          
        var targetPosition = pos + m_targetOffset;
        LeanTween.move(gameObject, targetPosition, m_movementTime).setEase( LeanTweenType.easeOutQuad).setOnComplete( _zoomInCompleteSignal.emit );

        // Aims from the end position, not the current one, so the camera faces the focal point
        // once the move finishes.
        var targetEulers = Quaternion.LookRotation( pos + m_focalOffset - targetPosition).eulerAngles;
        LeanTween.rotate(gameObject, targetEulers, m_movementTime).setEase( LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Once you call this method the zoom in complete signal will be fired.
    /// </summary>
    protected void MoveToTarget()
    {
        _snapBack.UpdateStartingData();
        var targetPosition = _target.transform.position + m_targetOffset;
        LeanTween.move(gameObject, targetPosition, m_movementTime).setEase( LeanTweenType.easeOutQuad).setOnComplete( _zoomInCompleteSignal.emit );
        
        var targetEulers = Quaternion.LookRotation(_target.transform.position + m_focalOffset - targetPosition).eulerAngles;
        LeanTween.rotate(gameObject, targetEulers, m_movementTime).setEase( LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Once you call this method the zoom out complete signal will be fired.
    /// </summary>
    public void ResetPosition()
    {
        _snapBack.SnapBack();
        // Cleared after the snap back begins; the zoom-out signal comes from SnapBackToStart's own
        // completion signal.
        _target = null;
    }
}
