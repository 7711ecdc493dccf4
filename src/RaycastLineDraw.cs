using com.bravavel.util;
using UnityEngine;

/// <summary>
/// Determines a raycast's distance and returns that as a percentage. 
/// </summary>
public class RaycastLineDraw : MonoBehaviour
{

    #region Public Variables

    /// <summary>
    /// Used to determine how far the target needs to move to be considered complete
    /// </summary>
    public Transform m_lineStart;

    /// <summary>
    /// Used to determine how far the target needs to move to be considered complete
    /// </summary>
    public Transform m_lineEnd;

    /// <summary>
    /// This is the target that will be raycasted towards
    /// </summary>
    public Transform m_draggableObject;

    /// <summary>
    /// Use this to adjust if the player always gets to 0.9x instead of 1
    /// </summary>
    public float m_percentAdjust;

    /// <summary>
    /// Dispatched when the draggable object reaches the line end.
    /// </summary>
    public Signal lineDrawSuccessSignal = new Signal();

    /// <summary>
    /// Dispatched when the draggable object leaves the line.
    /// </summary>
    public Signal lineDrawFailureSignal = new Signal();

    [HideInInspector]
    public float m_percentComplete;

    /// <summary>
    /// if true, will destroy SelectAndDrag and itself     
    /// Recommended you disable the SelectAndDrag script to remove the box collider from the object (this can result in some strange behaviour.
    /// </summary>
    public bool m_destroyScriptOnSuccess = true;

    public bool m_resetProgressOnDisable;

    #endregion


    #region Private Variables

    private int m_layerMask;

    /// <summary>
    /// Whether the draggable object is currently on the line
    /// </summary>
    private bool _tracking;

    private SelectAndDrag _selectAndDrag;

    /// <summary>
    /// Used to determine the percent
    /// </summary>
    private float _totalDistance;

    /// <summary>
    /// Used to determine the direction 
    /// </summary>
    private Vector3 _rayDirection;

    /// <summary>
    /// The drag object collider.
    /// </summary>
    private Collider _draggableObjectCollider;

    /// <summary>
    /// Used to destroy listeners
    /// </summary>
    private Disposer _disposer;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Sets internal values once ( from potential rewires )
    /// </summary>
    void Start()
    {
        _disposer = gameObject.AddComponent<Disposer>();
        // Only the draggable's layer is hit, so anything else between start and end does not count
        // as on the line.
        m_layerMask = 1 << m_draggableObject.gameObject.layer;
        _selectAndDrag = GetComponentInChildren<SelectAndDrag>();
        _rayDirection = m_lineEnd.position - m_lineStart.position;
        // Half the object's x scale is taken off because the ray hits its near surface, not its
        // centre.
        _totalDistance = Vector3.Distance(m_lineStart.position, m_lineEnd.position) - m_draggableObject.localScale.x / 2;
        _draggableObjectCollider = m_draggableObject.GetComponent<Collider>();

        if (m_lineEnd.GetComponent<OnCollisionEnterEmitSignal>() == null)
        {
            Debug.LogError("The Line End GameObject must have a <OnCollisionEnterEmitSignal> component.");
        }

        // A missing OnCollisionEnterEmitSignal is logged, yet this line still throws in that case.
        _disposer.connect(m_lineEnd.GetComponent<OnCollisionEnterEmitSignal>().OnTriggerSignal, DragCompletedSuccessfully);
    }

    void OnEnable()
    {
        // Reset percentage when re-enabled
        m_percentComplete = 0;
    }

    void OnDisable()
    {
        if (m_resetProgressOnDisable)
        {
            m_percentComplete = 0;
        }
    }
    /// <summary>
    /// Determines what the percent complete is
    /// </summary>
    void Update()
    {
        Ray ray = new Ray(m_lineStart.position, _rayDirection);
        RaycastHit hit;


        if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_layerMask))
        {
            if (!_tracking)
            {
                _tracking = true;
            }
            // Distance from line start to the hit over total length; for example 3 out of 4 units
            // gives 0.75 before m_percentAdjust.
            m_percentComplete = hit.distance / _totalDistance;
            // The adjustment is skipped at exactly zero, so no progress is never shown as a little
            // progress.
            if (m_percentComplete != 0)
            {
                m_percentComplete += m_percentAdjust;
            }
            Debug.DrawLine(ray.origin, hit.point); 
        }
        // If the line leaves the pipe then the object is reset and the minigame needs to be completed again
        else
        {            
            // Failure is only reported on the move from tracking to not tracking, once per exit
            // from the line.
            if (_tracking)
            {
                _tracking = false;
                lineDrawFailureSignal.emit();
                _selectAndDrag.DeselectTarget();
                m_percentComplete = 0;
            }
        }
    }

    /// <summary>
    /// Snaps the draggable object to the line end when it reaches it
    /// </summary>
    void DragCompletedSuccessfully(Collider other)
    { 
        // Both checks are needed because the trigger also fires for other colliders and while this
        // component is disabled.
        if (this.enabled && _draggableObjectCollider == other)
        {
            lineDrawSuccessSignal.emit();
            m_draggableObject.position = m_lineEnd.position;   

            if (m_destroyScriptOnSuccess)
            {
                Destroy(_selectAndDrag);
                Destroy(this);
            }
        }
    }

    #endregion Unity Methods
}
