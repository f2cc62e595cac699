// Stand-in for Unity's Screen: the setting is kept; there is no display to dim.
namespace UnityEngine
{
    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
