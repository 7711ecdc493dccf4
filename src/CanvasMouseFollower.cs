/*
 * While Fire1 is held, this moves a UI RectTransform's anchors to the pointer position, divided by
 * the camera's pixel size to give values from 0 to 1. The point is pushed toward the screen centre
 * by the configured offsets. The quadrant is chosen on the first frame of a press and kept until
 * release, so the push direction does not flip when the pointer crosses the middle of the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using com.bravavel.ActionChain;
using com.bravavel.util;


public class CanvasMouseFollower : MonoBehaviour
{
    public RectTransform m_followerTrans;
    public Camera m_camera;

    [Range(0, .5f)]
    public float m_verticalOffset;
    [Range(0, .5f)]
    public float m_horizontalOffset;

    /// <summary>
    /// 0 means no quadrant has been chosen for the current press. Otherwise 1 is upper right, 2
    /// upper left, 3 lower left and 4 lower right.
    /// </summary>
    private int _curQuadrant = 0;

    private void Awake()
    {
        if(m_followerTrans == null)
        {
            m_followerTrans= GetComponent<RectTransform>();
        }
    }

    private void FixedUpdate()
    {
        if (Input.GetButton("Fire1"))
        {
            Vector2 vec;

            vec = new Vector2(Input.mousePosition.x / m_camera.pixelWidth, Input.mousePosition.y / m_camera.pixelHeight);

            if (_curQuadrant == 0)
            {
                if (vec.x < .5f)
                {
                    if (vec.y < .5f)
                        _curQuadrant = 3;
                    else
                        _curQuadrant = 2;
                }
                else
                {
                    if (vec.y < .5f)
                        _curQuadrant = 4;
                    else
                        _curQuadrant = 1;
                }
            }

            // Each case subtracts or adds so the point moves toward the centre. For example, (0.8,
            // 0.7) in quadrant 1 with a horizontal offset of 0.1 and a vertical offset of 0.2
            // becomes (0.7, 0.5).
            switch (_curQuadrant)
            {
                case 1:
                    vec.x = vec.x - m_horizontalOffset;
                    vec.y = vec.y - m_verticalOffset;
                    break;
                case 2:
                    vec.x = vec.x + m_horizontalOffset;
                    vec.y = vec.y - m_verticalOffset;
                    break;
                case 3:
                    vec.x = vec.x + m_horizontalOffset;
                    vec.y = vec.y + m_verticalOffset;
                    break;
                case 4:
                    vec.x = vec.x - m_horizontalOffset;
                    vec.y = vec.y + m_verticalOffset;
                    break;
            }

            // Both anchors are set to the same point, so the rect is pinned at that normalised
            // screen position.
            m_followerTrans.anchorMin = vec;
            m_followerTrans.anchorMax = vec;
        }
        else
        {
            // Clearing the quadrant on release means the next press picks a new one from where it
            // starts.
            _curQuadrant = 0;
        }
    }
}
