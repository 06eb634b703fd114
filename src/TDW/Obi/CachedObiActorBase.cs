using UnityEngine;

namespace TDW.Obi
{
    /// <summary>
    /// A cached Obi actor, whatever its type.
    /// </summary>
    public abstract class CachedObiActorBase : CachedObjectBase
    {
        protected CachedObiActorBase(GameObject go, int id) : base(go, id, "obi")
        {
        }

        /// <summary>
        /// Removes the actor, and so its particles, from the object before the object is destroyed.
        /// </summary>
        public virtual void DestroyActor()
        {
            Object.Destroy(go.GetComponent<global::Obi.ObiActor>());
        }

        /// <summary>
        /// Particles collide inside the Obi solver, not through the engine's collision messages, so
        /// there is nothing to listen to.
        /// </summary>
        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
        }
    }
}
