// Stand-in for Unity's Camera: it looks along +z, one world unit a screen pixel.
namespace UnityEngine
{
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }
}
