// Stands in for UnityEngine.AudioClip: a named sound with a length and no samples (the art is
// missing). AudioClip.Create makes one; Resources.Load gives a 1-second placeholder per audio path.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_length;

        AudioClip() {}

        public float length { get { return m_length; } }

        /// <summary>Host entry, not Unity API: a silent clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_length = length;
            return clip;
        }
    }
}
