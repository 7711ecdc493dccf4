/*
 * Lets a collider's object refer to a Flickable held elsewhere, for MultiSelectAndDrag's lookup.
 */
using UnityEngine;

public class FlickableHolder : MonoBehaviour
{

	public Flickable m_flickable;

}
