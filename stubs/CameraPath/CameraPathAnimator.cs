// Stand-in for Camera Path 3's CameraPathAnimator (plug-in not available here). There is no path:
// the camera does not move and no path events fire. It keeps whether it is playing or paused and
// its speed, so the game's calls run.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public float pathSpeed = 10f;

	public bool isPlaying { get; private set; }
	public bool isPaused { get; private set; }

	public void Play()
	{
		isPlaying = true;
		isPaused = false;
	}

	public void Pause()
	{
		isPlaying = false;
		isPaused = true;
	}

	public void Stop()
	{
		isPlaying = false;
		isPaused = false;
	}
}
