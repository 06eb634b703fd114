/*
 * Destroys a canvas and every element registered on it. It removes both registry entries so the ID
 * can be used again. An unknown ID only logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public class DestroyUiCanvas : UiCommand
    {
        public override void Do()
        {
            if (!canvases.ContainsKey(canvas_id))
            {
                SendLogMessages.LogError($"UI canvas {canvas_id} not found.", GetType());
            }
            else
            {
                if (rectTransforms.ContainsKey(canvas_id))
                {
                    // The element map is removed only after this loop, so it is never changed
                    // while its keys are enumerated.
                    foreach (int key in rectTransforms[canvas_id].Keys)
                    {
                        Object.Destroy(rectTransforms[canvas_id][key].gameObject);
                    }
                    rectTransforms.Remove(canvas_id);
                }
                Object.Destroy(canvases[canvas_id].gameObject);
                canvases.Remove(canvas_id);
            }
            isDone = true;
        }
    }
}
