// Stand-in for the GAF animation player (Flash animations in Unity; plug-in not available here).
// A GAFMovieClip draws nothing: it plays when its GameObject is enabled and raises on_stop_play
// after a short fixed time. The other GAF namespaces the game imports exist, empty.
using System;
using UnityEngine;

namespace GAFInternal.Core
{
	public interface IGAFMovieClip { }
}

namespace GAF.Core
{
	public class GAFMovieClip : MonoBehaviour, GAFInternal.Core.IGAFMovieClip
	{
		/// How long a clip plays, in seconds.
		const float Duration = 1f;

		float _left;

		public event Action<GAFInternal.Core.IGAFMovieClip> on_stop_play;

		void OnEnable()
		{
			_left = Duration;
		}

		void Update()
		{
			if (_left <= 0f) return;
			_left -= Time.deltaTime;
			if (_left <= 0f && on_stop_play != null) on_stop_play(this);
		}
	}
}

namespace GAF.Assets
{
	static class GAFAssetsNamespace { }
}

namespace GAF.Movieclips
{
	static class GAFMovieclipsNamespace { }
}
