using Obi;
using UnityEngine;

namespace TDW.Obi
{
    /// <summary>
    /// Obi actors and the Obi colliders and collision materials of scene objects.
    /// </summary>
    public class ObiManager : Singleton<ObiManager>
    {
        public void DestroyActor(CachedObiActorBase actor)
        {
            actor.DestroyActor();
        }

        /// <summary>
        /// Adds an ObiCollider beside every collider under go that has none, so that Obi particles
        /// collide with it.
        /// </summary>
        public void CreateObiColliders(GameObject go)
        {
            foreach (Collider collider in go.GetComponentsInChildren<Collider>())
            {
                if (collider.GetComponent<ObiCollider>() == null)
                {
                    collider.gameObject.AddComponent<ObiCollider>();
                }
            }
        }

        /// <summary>
        /// Gives every ObiCollider under go a new collision material with these values.
        /// </summary>
        public void SetCollisionMaterial(GameObject go, float dynamicFriction, float staticFriction, float stickiness,
            float stickDistance, MaterialCombineMode frictionCombine, MaterialCombineMode stickinessCombine)
        {
            foreach (ObiCollider obiCollider in go.GetComponentsInChildren<ObiCollider>())
            {
                ObiCollisionMaterial material = ScriptableObject.CreateInstance<ObiCollisionMaterial>();
                material.dynamicFriction = dynamicFriction;
                material.staticFriction = staticFriction;
                material.stickiness = stickiness;
                material.stickDistance = stickDistance;
                material.frictionCombine = (Oni.MaterialCombineMode)frictionCombine;
                material.stickinessCombine = (Oni.MaterialCombineMode)stickinessCombine;
                obiCollider.CollisionMaterial = material;
            }
        }
    }
}
