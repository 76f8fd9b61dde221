// Stand-in for the Unity engine: audio clips and sources. No sound is made, but a playing source
// moves through its clip's samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal int samples;
        internal int frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1.0f;

        bool isPlaying;
        double position;

        public int timeSamples
        {
            get { return (int)position; }
            set { position = value; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        // A looping source wraps at the clip's length; another one stops there.
        internal void Advance(float deltaTime)
        {
            if (!isPlaying || !clip)
            {
                return;
            }
            position += deltaTime * clip.frequency;
            if (position >= clip.samples)
            {
                isPlaying = loop;
                position = loop ? position % clip.samples : 0.0;
            }
        }
    }
}
