using UnityEngine;
using UnityEngine.UI;

namespace TDWInput
{
    public class AddUiText : AddUiCommand
    {
        /// <summary>The size of the font.</summary>
        public int font_size = 14;
        /// <summary>The text to display. This can have HTML tags such as `<![CDATA[<b></b>]]>` and `<![CDATA[<color></color>]]>`.</summary>
        public string text;

        protected override void DoRectTransform(RectTransform rect)
        {
            Text component = rect.gameObject.AddComponent<Text>();
            component.supportRichText = true;
            component.color = color;
            component.text = text;
            component.fontSize = font_size;
            component.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            // The preferred size depends on text, font size and font, so it is measured only after
            // all three are set.
            rect.sizeDelta = new Vector2(component.preferredWidth, component.preferredHeight);
            component.raycastTarget = raycast_target;
        }

        protected override string GetName()
        {
            // The element's game object is named after its text.
            return text;
        }
    }
}
