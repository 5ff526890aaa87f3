// Stand-in for Unity's AudioSource: plays nothing; it keeps its settings and is playing from Play until Stop, or until the clip's length of unscaled time passes (clips with a length that do not loop).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                // Elapsed time ignores pitch, so a clip counts as playing for its full length at
                // any pitch, while in Unity a pitch of 2 ends it in half that time.
                float elapsed = (paused ? pausedAt : Time.unscaledTime) - startedAt;
                if (playing && !loop && clip != null && clip.length > 0f && elapsed >= clip.length) playing = false;
                return playing && !paused;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }
        public void Stop() { playing = paused = false; }
        public void Pause()
        {
            if (!isPlaying || paused) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }
    }
}
