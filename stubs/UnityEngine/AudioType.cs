// Stand-in for Unity's AudioType.
namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN,
        WAV,
        MPEG,
    }
}
