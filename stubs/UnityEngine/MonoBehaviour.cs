// Stand-in for Unity's MonoBehaviour: Engine calls its private Awake, Start and Update, and runs
// the coroutines it starts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public bool enabled { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }
}
