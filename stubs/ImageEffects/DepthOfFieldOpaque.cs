// Stand-in for the Unity standard assets' DepthOfFieldOpaque image effect (not available here):
// a camera component that renders nothing and only keeps its focal target.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfFieldOpaque : MonoBehaviour
	{
		public Transform focalTransform;
	}
}
