// Stand-in for UnityEngine.AudioSource, AudioClip members and UnityEngine.Audio.AudioMixerGroup: no
// sound is made; a source keeps its values and plays for its clip's length (in unscaled time).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic }

    public partial class AudioClip : Object
    {
        float m_Length = 1f;

        /// <summary>Seconds; a placeholder clip (from Resources) is 1 s long.</summary>
        public float length => m_Length;
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_Live = new List<AudioSource>();

        static AudioSource()
        {
            EngineLoop.OnFrame += () =>
            {
                s_Live.RemoveAll(s => s.m_Destroyed);
                foreach (AudioSource s in s_Live.ToArray()) s.Sync();
            };
            EngineLoop.OnReset += () => s_Live.Clear();
        }

        bool m_WasActive, m_Playing;
        float m_StartedAt, m_OneShotsEnd;

        public AudioSource() { s_Live.Add(this); }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        static float Now => Time.unscaledTime;
        float Rate => Mathf.Max(Mathf.Abs(pitch), 1e-5f);

        // The source notices its own enable and disable (the engine's OnEnable/OnDisable), polled each
        // frame and on each call: enabling plays the clip when playOnAwake is set; disabling stops it.
        void Sync()
        {
            if (m_Destroyed || gameObject == null) return;
            bool active = isActiveAndEnabled;
            if (active == m_WasActive) return;
            m_WasActive = active;
            if (active && playOnAwake && clip != null) { m_Playing = true; m_StartedAt = Now; }
            if (!active) { m_Playing = false; m_OneShotsEnd = 0f; }
        }

        // Seconds into the clip since Play (not wrapped); stops a clip that has run out.
        float Position
        {
            get
            {
                if (!m_Playing || clip == null) return -1f;
                float p = (Now - m_StartedAt) * Rate;
                if (!loop && p >= clip.length) { m_Playing = false; return -1f; }
                return p;
            }
        }

        /// <summary>True from Play until the clip's length has passed (forever when looping), or while a one-shot sounds.</summary>
        public bool isPlaying
        {
            get
            {
                Sync();
                return isActiveAndEnabled && (Position >= 0f || Now < m_OneShotsEnd);
            }
        }

        public void Play()
        {
            Sync();
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            m_Playing = true;
            m_StartedAt = Now;
        }

        public void Stop()
        {
            Sync();
            m_Playing = false;
            m_OneShotsEnd = 0f;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Sync();
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            m_OneShotsEnd = Mathf.Max(m_OneShotsEnd, Now + clip.length / Rate);
        }
    }
}
