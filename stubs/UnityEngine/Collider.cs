// Stand-in for Unity's Collider: a box of this size around its object's position.
namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }
}
