using UnityEngine;

namespace TDWInput
{
    public class SetUiElementSize : SetUiElementCommand
    {
        /// <summary>The new width and height of the image in pixels.</summary>
        public Vector2Int size;

        protected override void DoRectTransform(RectTransform rect)
        {
            // The anchors are equal, so sizeDelta is the element's width and height in pixels.
            rect.sizeDelta = size;
        }
    }
}
