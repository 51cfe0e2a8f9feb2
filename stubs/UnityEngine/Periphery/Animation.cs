// Stand-in for Unity's legacy Animation component (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Plays clips the host added; a playing clip's sample callback gets the normalized time every
    /// frame, and 1 on its last frame.
    /// </summary>
    public class Animation : Behaviour
    {
        private class Clip
        {
            public float length;
            public Action<float> sample;
        }

        private readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        private Clip playing;
        private float time;

        /// <summary>Stand-in host API: a clip of length seconds driving whatever sample sets.</summary>
        public void AddClip(string name, float length, Action<float> sample)
        {
            clips[name] = new Clip { length = length, sample = sample };
        }

        public bool Play(string animation)
        {
            if (!clips.TryGetValue(animation, out Clip clip))
                return false;
            playing = clip;
            time = 0f;
            return true;
        }

        private void Update()
        {
            if (playing == null)
                return;
            Clip clip = playing;
            time += Time.deltaTime;
            if (time >= clip.length)
                playing = null;
            clip.sample(Mathf.Clamp01(time / clip.length));
        }
    }
}
