// Stand-in for Unity's AudioClip, AudioSource and AudioListener (engine not available here; nothing is heard).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// isPlaying is true from the start time (Play, or PlayDelayed's delay later) until the clip's
    /// length has passed in Time.time, or until Stop when looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => playing && clip != null && Time.time >= startTime && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Engine.Resetting += () => volume = 1f;
        }

        public static float volume { get; set; } = 1f;
    }
}
