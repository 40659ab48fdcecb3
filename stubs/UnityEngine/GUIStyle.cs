// Plain stand-in for the Unity engine: GUIStyle, text measuring with a fixed width per character and line height.
namespace UnityEngine
{
    public class GUIStyle
    {
        private const float charWidth = 10f;
        private const float lineHeight = 20f;

        // Width: 10 per character of the longest line; height: 20 per line.
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null || content.text == null ? "" : content.text;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                if (line.Length > longest) longest = line.Length;
            return new Vector2(longest * charWidth, lines.Length * lineHeight);
        }
    }
}
