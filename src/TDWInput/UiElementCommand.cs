/*
 * Base for commands on one element. Do checks that the canvas exists and runs the element step
 * only then. The command is marked done even when the canvas is missing.
 */
namespace TDWInput
{
    public abstract class UiElementCommand : UiCommand
    {
        /// <summary>The ID of the UI element.</summary>
        public int id;

        protected abstract void DoUiElement();

        public sealed override void Do()
        {
            if (!canvases.ContainsKey(canvas_id))
            {
                SendLogMessages.LogError($"UI canvas {canvas_id} not found.", GetType());
            }
            else
            {
                DoUiElement();
            }
            isDone = true;
        }
    }
}
