// Stand-in for the Unity engine's audio: no sound is made; sources keep their clip, volume and
// whether they play (a clip plays for its length unless it loops).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        float m_startedAt = -1f;
        bool m_paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float time { get { return m_startedAt < 0f ? 0f : Time.time - m_startedAt; } set { if (m_startedAt >= 0f) m_startedAt = Time.time - value; } }
        public bool isPlaying
        {
            get
            {
                if (m_startedAt < 0f || m_paused) return false;
                if (loop || clip == null || Time.time - m_startedAt < clip.length) return clip != null;
                m_startedAt = -1f;
                return false;
            }
        }
        public void Play() { m_startedAt = Time.time; m_paused = false; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_startedAt = -1f; m_paused = false; }
        public void Pause() { m_paused = true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
