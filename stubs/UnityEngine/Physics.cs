// Stand-in for Unity's Physics: a ray along +z (the stand-in Camera's only direction) hits the
// nearest active unit-box collider in front of its origin.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject gameObject in Engine.objects)
            {
                Collider collider = gameObject.GetComponent<Collider>();
                if (collider == null || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 centre = gameObject.transform.position;
                float front = centre.z - 0.5f - ray.origin.z;
                bool across = System.Math.Abs(ray.origin.x - centre.x) <= 0.5f && System.Math.Abs(ray.origin.y - centre.y) <= 0.5f;
                if (across && front >= 0 && front < nearest)
                {
                    nearest = front;
                    hitInfo.collider = collider;
                    hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, ray.origin.z + front);
                }
            }
            return hitInfo.collider != null;
        }
    }
}
