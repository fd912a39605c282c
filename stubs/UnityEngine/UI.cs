// Stand-in for Unity's UI (UnityEngine.UI): the two widgets the mod's scripts use, each with its text.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class InputField : Behaviour
    {
        public string text;
    }
}
