/*
 * Base for commands that change an element that is already registered. It looks the element up by
 * ID on the canvas and passes its rect to the subclass. An unknown ID logs an error and does
 * nothing more.
 */
using UnityEngine;

namespace TDWInput
{
    public abstract class SetUiElementCommand : UiElementCommand
    {
        protected abstract void DoRectTransform(RectTransform rect);

        protected sealed override void DoUiElement()
        {
            if (!rectTransforms[canvas_id].ContainsKey(id))
            {
                SendLogMessages.LogError($"UI element not found: {id}", GetType());
                return;
            }
            DoRectTransform(rectTransforms[canvas_id][id]);
        }
    }
}
