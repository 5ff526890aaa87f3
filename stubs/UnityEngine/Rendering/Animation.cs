// Stand-in for Unity's legacy Animation: it keeps which clip plays and each named state's settings; time does not advance.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get; internal set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        /// <summary>
        /// Any name creates a state here, while Unity gives null for a clip the component does not
        /// have. So Play also returns true for any name.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool isPlaying { get { return playing != null; } }

        public bool Play() { return Play("Default"); }
        public bool Play(string animation)
        {
            playing = animation;
            this[animation].time = 0f;
            return true;
        }
        public void Stop() { playing = null; }
    }
}
