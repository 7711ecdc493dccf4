/*
 * Each frame this reads the canvas object's anchorMin as a viewport point and converts it to a
 * world position. The depth is the world-z gap between the object and the camera. Each axis that
 * is not allowed keeps the object's current coordinate.
 */
using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;

/// <summary>
/// Very simple script that will follow a canvas object and move 3d object to that position
/// </summary>
public class CanvasObjectFollower : MonoBehaviour
{
    public RectTransform m_canvasObjToFollow;
    public Transform m_gameObject;
    public Camera m_camera;

    public bool m_allowX;
    public bool m_allowY;
    public bool m_allowZ;

    private void Update()
    {
        Vector3 vec;

        // Only anchorMin is read, which equals anchorMax when both anchors are set to one point.
        vec = new Vector3(m_canvasObjToFollow.anchorMin.x, m_canvasObjToFollow.anchorMin.y);
        vec.z = m_gameObject.position.z - m_camera.transform.position.z;

        Vector3 screenPos = m_camera.ViewportToWorldPoint(vec);

        if (!m_allowX)
        {
            screenPos.x = m_gameObject.transform.position.x;
        }

        if (!m_allowY)
        {
            screenPos.y = m_gameObject.transform.position.y;
        }

        if (!m_allowZ)
        {
            screenPos.z = m_gameObject.transform.position.z;
        }

        m_gameObject.position = screenPos;
    }
}
