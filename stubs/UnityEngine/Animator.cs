// Stand-in for Unity's Animator: the controller set and each state played are shown on the console.
namespace UnityEngine
{
    public class Animator : Component
    {
        private RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                Debug.Log(name + " animator controller " + value);
            }
        }

        public void Play(string stateName)
        {
            Debug.Log(name + " plays animation " + stateName);
        }
    }
}
