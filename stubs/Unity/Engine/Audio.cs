// Stand-in for Unity's audio (AudioClip, AudioSource, UnityEngine.Audio's mixer and snapshots): a
// source plays a clip for the clip's length in simulated time; a mixer keeps the values set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float endsAt = -1;
        /// <summary>The clips started, in order (one-shots included): what a listener would have heard.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public bool isPlaying { get { return endsAt >= 0 && (loop || Time.time < endsAt); } }
        public void Play()
        {
            if (clip == null) { return; }
            played.Add(clip);
            endsAt = Time.time + clip.length;
        }
        public void Stop() { endsAt = -1; }
        public void PlayOneShot(AudioClip c) { if (c != null) { played.Add(c); } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>The snapshot weights of the last transition.</summary>
        public float[] weights;
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { this.weights = weights; }
    }
}
