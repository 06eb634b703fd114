/*
 * Gives all of the avatar's colliders one new physic material built from the given friction and
 * bounciness.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarPhysicMaterial : AvatarRigidbodyCommand
    {
        public float dynamic_friction;
        public float static_friction;
        public float bounciness;

        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            var material = new PhysicMaterial();
            material.dynamicFriction = dynamic_friction;
            material.staticFriction = static_friction;
            material.bounciness = bounciness;
            // Average combine modes blend these values with those of whatever the avatar touches.
            material.bounceCombine = PhysicMaterialCombine.Average;
            material.frictionCombine = PhysicMaterialCombine.Average;

            for (var i = 0; i < Avatar.colliders.Length; ++i)
            {
                // Each collider's previous material instance is destroyed before being replaced,
                // after which all colliders share the single new instance.
                if(Avatar.colliders[i].material != null)
                    Object.Destroy(Avatar.colliders[i].material);
                Avatar.colliders[i].material = material;
            }
        }
    }
}
