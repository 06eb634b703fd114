/*
 * Destroys one registered element and removes its entry. A null or already destroyed rect still
 * has its entry removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public class DestroyUiElement : SetUiElementCommand
    {
        protected override void DoRectTransform(RectTransform rect)
        {
            if (rect != null)
            {
                Object.Destroy(rect.gameObject);
            }
            rectTransforms[canvas_id].Remove(id);
        }
    }
}
