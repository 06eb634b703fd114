using UnityEngine;
using UnityEngine.UI;

namespace TDWInput
{
    public class SetUiText : SetUiElementCommand
    {
        /// <summary>The new text to display. This can have HTML tags such as `<![CDATA[<b></b>]]>` and `<![CDATA[<color></color>]]>`.</summary>
        public string text;

        protected override void DoRectTransform(RectTransform rect)
        {
            Text component = rectTransforms[canvas_id][id].gameObject.GetComponent<Text>();
            // Elements without a Text component, such as images, log an error and stay unchanged.
            if (component == null)
            {
                SendLogMessages.LogError($"UI text element not found: {id}", GetType());
                return;
            }
            component.text = text;
            // Resizes to the new text's preferred size, the same way AddUiText does.
            rect.sizeDelta = new Vector2(component.preferredWidth, component.preferredHeight);
        }
    }
}
