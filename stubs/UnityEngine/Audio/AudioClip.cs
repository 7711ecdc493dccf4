// Stands in for UnityEngine.AudioClip: a named sound with a length and no samples (the art is
// missing). AudioClip.Create makes one; Resources.Load gives a 1-second placeholder per audio path.
namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        float m_length;
        int m_frequency = 44100;
        int m_channels = 1;
        bool m_loaded = true;

        AudioClip() {}

        public float length { get { return m_length; } }
        public int frequency { get { return m_frequency; } }
        public int channels { get { return m_channels; } }
        public int samples { get { return (int)(m_length * m_frequency); } }
        public AudioDataLoadState loadState { get { return m_loaded ? AudioDataLoadState.Loaded : AudioDataLoadState.Unloaded; } }
        public bool preloadAudioData { get { return true; } }
        public bool loadInBackground { get { return false; } }

        public bool LoadAudioData() { m_loaded = true; return true; }
        public bool UnloadAudioData() { m_loaded = false; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_channels = channels;
            clip.m_frequency = frequency > 0 ? frequency : 44100;
            clip.m_length = lengthSamples / (float)clip.m_frequency;
            return clip;
        }

        /// <summary>Host entry, not Unity API: a silent clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_length = length;
            return clip;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            System.Array.Clear(data, 0, data.Length);
            return true;
        }

        public bool SetData(float[] data, int offsetSamples) { return true; }
    }
}
