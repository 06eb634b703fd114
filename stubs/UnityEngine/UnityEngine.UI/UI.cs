// Plain stand-in of the Unity engine: UI graphics (nothing is drawn).
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0
        }

        public Sprite sprite { get; set; }

        public Type type { get; set; }
    }

    /// <summary>
    /// The preferred size is a monospace estimate: each character is half the font size wide and each line
    /// 1.15 font sizes high. Rich-text tags take no room.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private string textField = "";

        public string text { get { return textField; } set { textField = value ?? ""; } }

        public int fontSize { get; set; } = 14;

        public Font font { get; set; }

        public bool supportRichText { get; set; } = true;

        public float preferredWidth { get { return Lines().Max(l => l.Length) * fontSize * 0.5f; } }

        public float preferredHeight { get { return Lines().Length * fontSize * 1.15f; } }

        private string[] Lines()
        {
            string tags = @"</?(b|i|size|color|material|quad)\b[^>]*>";
            return (supportRichText ? Regex.Replace(textField, tags, "") : textField).Split('\n');
        }
    }
}
