/*
 * Makes an avatar see-through by replacing every material on each child renderer with a copy of a
 * transparent material tinted with the original color. The transparent template is loaded from
 * Resources once and kept in a static field.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class EnableAvatarTransparency : AvatarCommand
    {
        private static Material transparentMaterial;
        private static Material TransparentMaterial
        {
            get
            {
                if (transparentMaterial == null)
                {
                    transparentMaterial = Resources.Load<Material>("Materials/transparentMaterial");
                }
                return transparentMaterial;
            }
        }

        public override void Do()
        {
            var renderers = Avatar.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                // Renderer.materials hands back per-renderer instances, so each original is
                // destroyed after its color is copied rather than being left behind.
                Material[] materials = new Material[renderer.materials.Length];

                for (var j = 0; j < renderer.materials.Length; ++j)
                {
                    // Instantiating gives every slot its own material, so setting _Color leaves
                    // the shared template untouched.
                    materials[j] = Object.Instantiate(TransparentMaterial);
                    materials[j].SetColor("_Color", renderer.materials[j].color);
                    Object.Destroy(renderer.materials[j]);
                }

                renderer.materials = materials;
            }

            isDone = true;
        }
    }
}
