// Stand-in for Unity's AudioSource: playing a clip is shown on the console.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;

        public void Play()
        {
            Debug.Log(name + " plays " + clip.name + " (" + clip.length.ToString("0.0") + " s) at volume " + volume);
        }
    }
}
