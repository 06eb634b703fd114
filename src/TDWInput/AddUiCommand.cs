/*
 * Base for commands that add a new UI element to an existing canvas. It builds a game object
 * parented to the canvas and applies anchor, pivot and position. It then registers the rect under
 * the element ID and lets the subclass add the content and size.
 */
using UnityEngine;

namespace TDWInput
{
    public abstract class AddUiCommand : UiElementCommand
    {
        /// <summary>The default anchor point.</summary>
        public Vector2 anchor = new Vector2(0.5f, 0.5f);
        /// <summary>The pivot point.</summary>
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>The position of the element.</summary>
        public Vector2Int position = Vector2Int.zero;
        /// <summary>The color.</summary>
        public Color color = Color.white;
        /// <summary>If true, the image can be raycast-targeted.</summary>
        public bool raycast_target = true;

        protected abstract string GetName();
        protected abstract void DoRectTransform(RectTransform rect);

        protected sealed override void DoUiElement()
        {
            // The local transform is reset so the element takes the canvas's scale and orientation
            // instead of keeping world values.
            RectTransform rect = new GameObject()
            {
                name = GetName(),
                transform =
                {
                    parent = canvases[canvas_id].transform,
                    localPosition = Vector3.zero,
                    localScale = Vector3.one,
                    localEulerAngles = Vector3.zero
                }
            }.AddComponent<RectTransform>();
            rect.anchorMin = anchor;
            rect.anchorMax = anchor;
            rect.pivot = pivot;
            rect.anchoredPosition = position;
            // Dictionary.Add throws on an ID already registered on this canvas, so each element ID
            // must be unique per canvas.
            rectTransforms[canvas_id].Add(id, rect);
            DoRectTransform(rect);
        }
    }
}
