using com.bravavel.util;
using UnityEngine;

/// <summary>
/// Moves one GameObject toward another one
/// </summary>
public class MoveObjectTowardObject : MonoBehaviour
{
    #region Public Variables

    /// <summary>The GameObject that will do the actual moving</summary>
    public GameObject m_objectToMove;

    /// <summary>The GameObject that to move toward</summary>
    public GameObject m_destinationObject;

    /// <summary>Signal sent when the object movement reaches its target</summary>
    public Signal targetReachedSignal = new Signal();

    /// <summary>The speed to move the object</summary>
    public float m_speed = 1.0f;

    /// <summary>
    /// If false, the object keeps tracking the destination and targetReachedSignal fires again each
    /// frame it sits on it.
    /// </summary>
    public bool m_disableSelfUponArrival = true;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {        
        //If the move object is empty, set is to self
        if( m_objectToMove == null )
        {
            m_objectToMove = gameObject;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        //move the object toward the target
        m_objectToMove.transform.position = Vector3.MoveTowards( m_objectToMove.transform.position, m_destinationObject.transform.position, m_speed * Time.deltaTime );

        //if the object has reached the destination, stop it by diabling this script
        if( m_objectToMove.transform.position == m_destinationObject.transform.position )
        {
            TargetReached();
        }
    }

    #endregion

    private void TargetReached()
    {
        targetReachedSignal.emit();
        if (m_disableSelfUponArrival)
        {
            this.enabled = false;
        }
    }
}
