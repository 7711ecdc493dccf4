// Stands in for UnityEngine.AudioSource and AudioListener. Nothing is heard, but a source keeps
// Unity's play state: after Play it is playing until its clip's length has passed (divided by
// pitch; a looping clip plays on), PlayDelayed waits first, PlayOneShot sounds keep isPlaying true
// until they end, Pause/UnPause hold and resume. Audio runs on real (unscaled) time, as in Unity.
// While AudioListener.pause is set, sources that do not ignoreListenerPause stand still.
// A source that is disabled or on an inactive GameObject is not playing and stops, as in Unity.
// playOnAwake is a setting only: whoever builds a scene plays the sources that should play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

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
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public bool spatialize;
        public int priority = 128;
        public float panStereo;
        public float spatialBlend;
        public float reverbZoneMix = 1f;
        public float dopplerLevel = 1f;
        public float spread;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;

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

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get { return m_time; }
            set { m_time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(m_time * clip.frequency) : 0; }
            set { time = clip != null ? value / (float)clip.frequency : 0f; }
        }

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

        /// <summary>Delay in samples of 44.1 kHz, as Unity's Play(ulong) takes it.</summary>
        public void Play(ulong delay)
        {
            Play();
            m_delay = delay / 44100f;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            m_delay = Math.Max(0f, delay);
        }

        public void PlayScheduled(double time) { PlayDelayed((float)(time - AudioSettings.dspTime)); }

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

        public void UnPause() { m_paused = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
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

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.unscaledTime; } }
        public static int outputSampleRate { get; set; } = 44100;
    }
}
