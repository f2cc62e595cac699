// Stand-in for Unity's UnityEngine.Networking: the scripts only name it in a using, and this keeps
// the namespace.
namespace UnityEngine.Networking
{
    internal static class Networking
    {
    }
}
