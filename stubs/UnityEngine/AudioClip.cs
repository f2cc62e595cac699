// Stand-in for Unity's AudioClip: float samples; reading past the end wraps, as a looping clip does.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal readonly float[] data;

        public int channels { get; }
        public int frequency { get; }

        public int samples
        {
            get { return data.Length / channels; }
        }

        public float length
        {
            get { return (float)samples / frequency; }
        }

        internal AudioClip() : this("clip", 0, 1, 16000)
        {
        }

        internal AudioClip(string name, int samples, int channels, int frequency)
        {
            this.name = name;
            this.channels = channels;
            this.frequency = frequency;
            data = new float[samples * channels];
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length && data.Length > 0; i++)
            {
                buffer[i] = data[(offsetSamples * channels + i) % data.Length];
            }
            return data.Length > 0;
        }
    }
}
