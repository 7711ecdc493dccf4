// Stands in for UnityEngine.AudioSource and AudioListener. Nothing is heard, but a source keeps
// Unity's play state: after Play it is playing until its clip's length has passed (divided by
// pitch; a looping clip plays on), PlayDelayed waits first, PlayOneShot sounds keep isPlaying true
// until they end. Audio runs on real (unscaled) time, as in Unity.
// While AudioListener.pause is set, sources that do not ignoreListenerPause stand still.
// A source that is disabled or on an inactive GameObject is not playing and stops, as in Unity.
// Whoever builds a scene plays the sources that should play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        /// <summary>Pauses every source that does not ignore the listener's pause.</summary>
        public static bool pause { get; set; }

        public static float volume
        {
            get { return s_volume; }
            set { s_volume = Mathf.Clamp01(value); }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public float panStereo;

        float m_volume = 1f;
        float m_pitch = 1f;
        bool m_playing;
        bool m_paused;
        float m_time;
        float m_delay;
        readonly List<float> m_oneShots = new List<float>(); // seconds left of each one-shot
        int m_lastFrame = -1;

        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        /// <summary>True from Play (or PlayDelayed) until the clip ends, and while one-shots sound.</summary>
        public bool isPlaying { get { return isActiveAndEnabled && ((m_playing && !m_paused) || m_oneShots.Count > 0); } }

        bool CanPlay()
        {
            if (isActiveAndEnabled) { m_lastFrame = Time.frameCount; return true; }
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (clip == null || !CanPlay()) return;
            Debug.Log("Audio: " + name + " plays " + clip.name);
            m_playing = true;
            m_paused = false;
            m_time = 0f;
            m_delay = 0f;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            m_delay = Math.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            Debug.Log("Audio: " + name + " plays " + clip.name);
            float p = Math.Abs(m_pitch);
            if (p > 0f) m_oneShots.Add(clip.length / p);
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            m_delay = 0f;
            m_oneShots.Clear();
        }

        public void Pause()
        {
            if (m_playing) m_paused = true;
        }

        internal override void EngineUpdate()
        {
            // Frames were skipped while disabled or inactive: that stopped the sound.
            if (m_lastFrame >= 0 && Time.frameCount - m_lastFrame > 1)
            {
                m_playing = m_paused = false;
                m_time = m_delay = 0f;
                m_oneShots.Clear();
            }
            m_lastFrame = Time.frameCount;
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            for (int i = m_oneShots.Count - 1; i >= 0; i--)
            {
                m_oneShots[i] -= dt;
                if (m_oneShots[i] <= 0f) m_oneShots.RemoveAt(i);
            }
            if (!m_playing || m_paused) return;
            if (m_delay > 0f)
            {
                m_delay -= dt;
                if (m_delay > 0f) return;
                dt = -m_delay;
                m_delay = 0f;
            }
            if (clip == null || clip.length <= 0f) { m_playing = false; m_time = 0f; return; }
            m_time += dt * Math.Abs(m_pitch);
            if (m_time >= clip.length)
            {
                if (loop) m_time %= clip.length;
                else { m_playing = false; m_time = 0f; }
            }
        }
    }
}
