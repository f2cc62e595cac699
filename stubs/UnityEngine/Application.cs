// Stand-in for Unity's Application: the paths are Engine's settings, and the network is taken as
// reachable.
namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath
        {
            get { return Engine.dataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Engine.dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get { return Engine.persistentDataPath; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
    }
}
