/*
 * Converts world positions to viewport coordinates, where (0,0) is the view's bottom-left and
 * (1,1) its top-right, using Camera.main when no camera is given. The RectTransform overloads also
 * set both anchors to that point, pinning the element over the world position; depth is dropped,
 * so points behind the camera are not told apart.
 */
using UnityEngine;

public class SpaceTransform : MonoBehaviour
{
	public static Vector2 WorldToViewport(RectTransform vpTrans, GameObject worldObject, Camera camera = null)
	{
		Camera targetCamera = camera == null ? Camera.main : camera;
		Vector2 canvPos = targetCamera.WorldToViewportPoint(worldObject.transform.position);
		
		// Example: an object at the center of the view gives (0.5, 0.5), placing both anchors at
		// the middle of the parent rect.
		vpTrans.anchorMin = canvPos;
		vpTrans.anchorMax = canvPos;
		return canvPos;
	}
	
	public static Vector2 WorldToViewport(RectTransform vpTrans, Vector3 worldPos, Camera camera = null)
	{
		Camera targetCamera = camera == null ? Camera.main : camera;
		Vector2 canvPos = targetCamera.WorldToViewportPoint(worldPos);
		
		vpTrans.anchorMin = canvPos;
		vpTrans.anchorMax = canvPos;
		return canvPos;
	}	
	
	public static Vector2 WorldToViewportCoord(GameObject worldObject, Camera camera = null)
	{
		Camera targetCamera = camera == null ? Camera.main : camera;
		return targetCamera.WorldToViewportPoint(worldObject.transform.position);	
	}
	
	public static Vector2 WorldToViewportCoord(Vector3 worldCoord, Camera camera = null)
	{
		Camera targetCamera = camera == null ? Camera.main : camera;
		return targetCamera.WorldToViewportPoint(worldCoord);	
	}
}
