// Stand-in for Unity's UI Text: a change of its text is shown on the console.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        private string value = string.Empty;

        public string text
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    Debug.Log(name + " text: " + value);
                }
            }
        }
    }
}
