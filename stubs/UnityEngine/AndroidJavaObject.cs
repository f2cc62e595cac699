// Stand-in for Unity's bridge to an Android Java object: there is no Java here, so each object is
// its description, a call that returns an object adds to it, and a void call is shown on the
// console.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private string description;

        public AndroidJavaObject(string className, params object[] args)
        {
            description = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android: " + description + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            description += "." + methodName + "(" + string.Join(", ", args) + ")";
            return (T)(object)this;
        }

        public override string ToString()
        {
            return description;
        }
    }
}
