// Stand-in for Unity's WebCamTexture: this device has no camera.
namespace UnityEngine
{
    public class WebCamTexture
    {
        public static WebCamDevice[] devices
        {
            get { return new WebCamDevice[0]; }
        }
    }
}
