// Plain stand-in for the Unity engine: GUIContent, a text for GUI measuring.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; }

        public GUIContent(string text) { this.text = text; }
    }
}
