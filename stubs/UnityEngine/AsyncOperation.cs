// Stand-in for Unity's AsyncOperation: done when Engine has carried out the scene load at the end
// of a frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
