using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Adds a screen-space overlay canvas and registers it, with an empty element table, under canvas_id.
    /// </summary>
    public class AddUiCanvas : UiCommand
    {
        public override void Do()
        {
            Canvas canvas = new GameObject("UI Canvas " + canvas_id).AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvases.Add(canvas_id, canvas);
            rectTransforms.Add(canvas_id, new Dictionary<int, RectTransform>());
            isDone = true;
        }
    }
}
