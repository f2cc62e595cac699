// Stand-in for Unity's RuntimeAnimatorController: a placeholder with the name of its asset.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
