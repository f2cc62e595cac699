// Stand-in for Unity's Microphone, a device: one microphone whose sound is the 16-bit mono WAV file
// that the environment setting STANDIN_MIC_WAV names (silence without it), heard from the start of
// a recording that begins while none is on (a restart while recording hears on) and written into
// the looping clip as game time passes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Microphone
    {
        private static AudioClip clip;
        private static float[] sound = new float[0];
        private static int soundRate = 1;
        private static float startTime;
        private static float soundStart;
        private static int written;
        private static bool recording;

        public static string[] devices
        {
            get { return new[] { "Stand-in microphone" }; }
        }

        /// <summary>
        /// The loop argument is ignored and writing always wraps round the clip; Unity stops a
        /// non-looping recording once the clip is full.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            clip = new AudioClip("Microphone", lengthSec * frequency, 1, frequency);
            if (!recording)
            {
                ReadWav(Environment.GetEnvironmentVariable("STANDIN_MIC_WAV"));
                soundStart = Time.time;
            }
            startTime = Time.time;
            written = 0;
            recording = true;
            return clip;
        }

        public static void End(string deviceName)
        {
            recording = false;
        }

        public static bool IsRecording(string deviceName)
        {
            return recording;
        }

        public static int GetPosition(string deviceName)
        {
            return clip == null ? 0 : written % clip.samples;
        }

        internal static void Fill()
        {
            if (!recording)
            {
                return;
            }
            // Samples follow game time and are written only when Engine.Frame calls this; Unity's
            // device fills the clip in real time.
            int now = (int)((Time.time - startTime) * clip.frequency);
            for (; written < now; written++)
            {
                long source = (long)((startTime - soundStart) * soundRate) + (long)written * soundRate / clip.frequency;
                clip.data[written % clip.samples] = source < sound.Length ? sound[source] : 0;
            }
        }

        private static void ReadWav(string path)
        {
            sound = new float[0];
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            byte[] file = File.ReadAllBytes(path);
            for (int at = 12; at + 8 <= file.Length; at += 8 + BitConverter.ToInt32(file, at + 4))
            {
                string chunk = Encoding.ASCII.GetString(file, at, 4);
                if (chunk == "fmt ")
                {
                    soundRate = BitConverter.ToInt32(file, at + 12);
                }
                else if (chunk == "data")
                {
                    sound = new float[Math.Min(BitConverter.ToInt32(file, at + 4), file.Length - at - 8) / 2];
                    for (int i = 0; i < sound.Length; i++)
                    {
                        sound[i] = BitConverter.ToInt16(file, at + 8 + i * 2) / 32768f;
                    }
                }
            }
        }
    }
}
