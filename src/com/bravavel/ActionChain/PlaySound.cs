using UnityEngine;

namespace com.bravavel.ActionChain	
{
	/// <summary>
	/// Plays a clip on a source and finishes when the clip has ended. Without a source it plays on
	/// the actor's AudioSource, adding one if the actor has none. A null clip finishes at once.
	/// </summary>
	public class PlaySound : IAction 
	{
		private AudioSource	_source;
		private AudioClip	_clip;
		private float		_volume;
		
		private AudioSource	_playing;
		private bool		_started;
		private float		_elapsed;
		
		/// <summary>
		/// flag is accepted for the callers, which always pass false; it changes nothing.
		/// </summary>
		public  PlaySound( AudioClip clip, float volume = 1f, bool flag = false )
			: this( null, clip, volume, flag )
		{
		}
		
		public  PlaySound( AudioSource source, AudioClip clip, float volume = 1f, bool flag = false )
		{
			_source = source;
			_clip = clip;
			_volume = volume;
		}

		public  float	update( float dt, GameObject actor )
		{
			if( _clip == null )
			{
				return 0;
			}
			
			// The part of this frame used before the clip ended. The frame that starts the clip
			// uses none of it: the clip starts now, not at some point inside the frame.
			float used = 0;
			
			if( !_started )
			{
				_started = true;
				_elapsed = 0;
				_playing = _source;
				if( _playing == null )
				{
					_playing = actor.GetComponent<AudioSource>();
					if( _playing == null )
					{
						_playing = actor.AddComponent<AudioSource>();
					}
				}
				
				_playing.clip = _clip;
				_playing.volume = _volume;
				_playing.Play();
			}
			else
			{
				_elapsed += dt;
				used = Mathf.Clamp( dt - ( _elapsed - _clip.length ), 0f, dt );
			}
			
			// Also done when the source was stopped or another clip took it over.
			if( _playing.isPlaying && _playing.clip == _clip )
			{
				return -1;
			}
			
			// Resets so the same PlaySound can run again.
			_started = false;
			_playing = null;
			
			return used;
		}
	}
}
