// Stand-in for Unity's Input: the host's taps (Engine.Tap) are the mouse.
namespace UnityEngine
{
    public static class Input
    {
        internal static int upFrame = -1;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upFrame == Engine.frameCount;
        }
    }
}
