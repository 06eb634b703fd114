using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public abstract class UiCommand : Command
    {
        /// <summary>The ID of the UI canvas. If no canvas with this ID exists, the UI command will fail.</summary>
        public int canvas_id;
        /// <summary>Mapping of canvas IDs.</summary>
        protected static Dictionary<int, Canvas> canvases = new Dictionary<int, Canvas>();
        /// <summary>Mapping of rect transforms per canvas.</summary>
        protected static Dictionary<int, Dictionary<int, RectTransform>> rectTransforms = new Dictionary<int, Dictionary<int, RectTransform>>();
    }
}
