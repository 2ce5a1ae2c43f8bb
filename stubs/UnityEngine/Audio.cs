// Stand-in for the Unity engine's audio: no sound is made; sources keep their clip, volume and
// play time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float m_startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get { return m_startedAt < 0f ? 0f : Time.time - m_startedAt; } set { if (m_startedAt >= 0f) m_startedAt = Time.time - value; } }
        public void Play() { m_startedAt = Time.time; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_startedAt = -1f; }
        public void Pause() { }
    }

    public sealed class AudioListener : Behaviour { }
}
