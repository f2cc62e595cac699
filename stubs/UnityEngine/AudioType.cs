// Stand-in for Unity's AudioType.
namespace UnityEngine
{
    public enum AudioType
    {
        MPEG,
    }
}
