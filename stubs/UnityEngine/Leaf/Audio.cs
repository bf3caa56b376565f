// Stand-in of the Unity engine (UnityEngine.AudioSource, UnityEngine.Audio.AudioMixer): plain state where the real ones play, with a record of what was played.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] AudioMixerGroup m_Output;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime, m_OneShotsEnd = float.NegativeInfinity;
        [NonSerialized] readonly List<AudioClip> m_Played = new List<AudioClip>();

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        // Playing until stopped, or until the clip's length has passed (unless looping); one-shots count too.
        public bool isPlaying =>
            (m_Playing && m_Clip != null && (m_Loop || Time.time - m_StartTime < m_Clip.length)) || Time.time < m_OneShotsEnd;

        void Awake() { if (m_PlayOnAwake && m_Clip != null) Play(); }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true; m_StartTime = Time.time;
            Record(m_Clip);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            m_OneShotsEnd = Math.Max(m_OneShotsEnd, Time.time + clip.length);
            Record(clip);
        }
        public void Stop() { m_Playing = false; m_OneShotsEnd = float.NegativeInfinity; }
        public void Pause() => m_Playing = false;

        void Record(AudioClip c) { m_Played.Add(c); if (m_Played.Count > 256) m_Played.RemoveAt(0); }

        // host-side: the clips this source started (Play and PlayOneShot), oldest first (the last 256), and the latest.
        public IReadOnlyList<AudioClip> playedClips => m_Played;
        public AudioClip lastPlayed => m_Played.Count > 0 ? m_Played[m_Played.Count - 1] : null;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
        // host-side: a mixer asset with a name; its exposed parameters are made by the first SetFloat.
        public static AudioMixer Create(string name) => new AudioMixer { name = name };
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; private set; }
        // host-side: a group of a mixer, for AudioSource.outputAudioMixerGroup.
        public static AudioMixerGroup Create(string name, AudioMixer mixer) => new AudioMixerGroup { name = name, audioMixer = mixer };
    }
}
