/*
 * Before the base deselection runs, keeps the dragged collider's world z between the camera's far
 * and near clip-plane points, inset by half the collider's z extent, leaving x and y unchanged.
 */
using UnityEngine;

public class IntoTheCaveSelectAndDrag : SelectAndDrag 
{
	public override void DeselectTarget ()
	{
		float halfDepth = this._target.bounds.extents.z;
		Camera cam = Camera.main;
		// The z of a screen point is a distance from the camera, so this is the far-plane point.
		// Subtracting half the depth keeps the back of the bounds inside it.
		Vector3 tempPos = cam.ScreenToWorldPoint(new Vector3(0, cam.pixelHeight, cam.farClipPlane));
		tempPos.x = this._target.transform.position.x;
		tempPos.y = this._target.transform.position.y;
		tempPos.z -= halfDepth;
		if (this._target.transform.position.z > tempPos.z)
		{
			this._target.transform.position = tempPos;
		}

		tempPos = cam.ScreenToWorldPoint(new Vector3(0f, 0, cam.nearClipPlane));
		tempPos.x = this._target.transform.position.x;
		tempPos.y = this._target.transform.position.y;
		tempPos.z += halfDepth;
		if (this._target.transform.position.z < tempPos.z)
		{
			this._target.transform.position = tempPos;
		}

		base.DeselectTarget ();
	}
}
