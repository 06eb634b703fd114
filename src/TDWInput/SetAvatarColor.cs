/*
 * Tints every MeshRenderer under the avatar by setting the _Color shader property.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class SetAvatarColor : AvatarCommand
    {
        public Color color;
        private const string PROPERTY_NAME = "_Color";
        public sealed override void Do()
        {
            var meshRenderers = Avatar.GetComponentsInChildren<MeshRenderer>();

            foreach(var r in meshRenderers)
            {
                // Renderer.material gives each renderer its own instance, so shared materials
                // elsewhere keep their color.
                r.material.SetColor(PROPERTY_NAME, color);
            }

            isDone = true;
        }
    }
}
