// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): a sound device with nothing to
// play through. It keeps what it is told: sound groups are the MasterAudio object's child objects,
// their volumes, which variation plays, the playlists' play, mute and volume states.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio s_instance;
        static readonly Dictionary<string, float> s_groupVolumes = new Dictionary<string, float>();

        /// <summary>The MasterAudio of the loaded scenes, or null.</summary>
        public static MasterAudio Instance
        {
            get
            {
                if (s_instance == null) s_instance = FindObjectOfType<MasterAudio>();
                return s_instance;
            }
        }

        public static bool PlaylistsMuted { get; set; }
        public static bool MixerMuted { get; set; }
        public static float PlaylistMasterVolume { get; set; } = 1f;

        /// <summary>The names of the sound groups (the children of the MasterAudio object).</summary>
        public static List<string> RuntimeSoundGroupNames
        {
            get
            {
                var names = new List<string>();
                if (Instance != null) foreach (Transform group in Instance.transform) names.Add(group.name);
                return names;
            }
        }

        /// <summary>The group's transform, or null when there is no group of that name.</summary>
        public static Transform GrabGroup(string sType, bool logIfMissing = true)
        {
            Transform group = Instance != null ? Instance.transform.Find(sType) : null;
            if (group == null && logIfMissing) Debug.LogWarning("MasterAudio: no sound group named " + sType + ".");
            return group;
        }

        public static void SetGroupVolume(string sType, float volumeLevel) { s_groupVolumes[sType] = volumeLevel; }
        static float GetGroupVolume(string sType) { return s_groupVolumes.TryGetValue(sType, out float v) ? v : 1f; }

        /// <summary>Marks a variation of the group (the one named, or the first) as playing; null when there is no such group.</summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            Transform group = GrabGroup(sType, false);
            if (group == null) return null;
            SoundGroupVariation chosen = null;
            foreach (SoundGroupVariation v in group.GetComponentsInChildren<SoundGroupVariation>())
                if (string.IsNullOrEmpty(variationName) || v.name == variationName) { chosen = v; break; }
            if (chosen == null) return null;
            chosen.Play(volumePercentage * GetGroupVolume(sType));
            return new PlaySoundResult { ActingVariation = chosen };
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedule = null)
        {
            return PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName) != null;
        }

        public static void StopAllOfSound(string sType)
        {
            Transform group = GrabGroup(sType, false);
            if (group == null) return;
            foreach (SoundGroupVariation v in group.GetComponentsInChildren<SoundGroupVariation>()) v.Stop(false, false);
        }

        /// <summary>The one playlist controller of the loaded scenes, or null.</summary>
        public static PlaylistController OnlyPlaylistController { get { return FindObjectOfType<PlaylistController>(); } }

        public static void StopAllPlaylists() { foreach (PlaylistController c in FindObjectsOfType<PlaylistController>()) c.StopPlaylist(false); }
        public static void RestartAllPlaylists() { foreach (PlaylistController c in FindObjectsOfType<PlaylistController>()) c.RestartPlaylist(); }

        void Awake() { if (s_instance == null) s_instance = this; }
        void OnDestroy() { if (s_instance == this) s_instance = null; }
    }

    /// <summary>What PlaySound did: the variation that plays.</summary>
    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; set; }
    }

    /// <summary>One sound of a group; it only keeps whether it plays and at what volume.</summary>
    public class SoundGroupVariation : MonoBehaviour
    {
        internal bool IsPlaying { get; private set; }
        internal float Volume { get; private set; }

        internal void Play(float volume) { Volume = volume; IsPlaying = true; }
        public void Stop(bool stopEndDetection = false, bool skipLinked = false) { IsPlaying = false; }
    }

    /// <summary>A music playlist: keeps whether it plays, is muted, and its volume (fades move it over time).</summary>
    public class PlaylistController : MonoBehaviour
    {
        float m_fadeFrom, m_fadeTo, m_fadeTime, m_fadeElapsed;
        bool m_fading;

        public float PlaylistVolume { get; set; } = 1f;
        internal bool IsPlaying { get; private set; } = true;
        internal bool IsMuted { get; private set; }

        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            if (fadeTime <= 0f) { PlaylistVolume = targetVolume; m_fading = false; return; }
            m_fadeFrom = PlaylistVolume; m_fadeTo = targetVolume; m_fadeTime = fadeTime; m_fadeElapsed = 0f; m_fading = true;
        }
        public void StopPlaylist(bool onlyFadingClip = false) { IsPlaying = false; m_fading = false; }
        public void RestartPlaylist() { IsPlaying = true; }
        public void MutePlaylist() { IsMuted = true; }
        public void UnmutePlaylist() { IsMuted = false; }

        void Update()
        {
            if (!m_fading) return;
            m_fadeElapsed += Time.deltaTime;
            PlaylistVolume = Mathf.Lerp(m_fadeFrom, m_fadeTo, m_fadeElapsed / m_fadeTime);
            if (m_fadeElapsed >= m_fadeTime) m_fading = false;
        }
    }
}
