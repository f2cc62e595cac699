// Stand-in for Unity's Collider: a unit box around its object's position.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
