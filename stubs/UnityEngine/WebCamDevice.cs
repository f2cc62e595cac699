// Stand-in for Unity's WebCamDevice.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name;
    }
}
