/*
 * Caches one collider-bearing part of a replicant in the humanoid category. It attaches a
 * ReplicantCollisionListener tied to the owning replicant's id and sends standard collision
 * listening to a CollisionListener on the same GameObject.
 */
using TDW.Replicant;
using UnityEngine;

namespace TDW
{
    public class CachedReplicantBodyPart : CachedObjectBase
    {
        public ReplicantCollisionListener collisionListener;
        public CachedReplicantBodyPart(int replicantID, GameObject go, int id, bool listenForCollisions) : base(go, id, CachedHumanoid.CATEGORY)
        {
            // AddComponent adds a new listener every time a part is constructed for this
            // GameObject.
            collisionListener = go.AddComponent<ReplicantCollisionListener>();
            collisionListener.Initialize(replicantID, listenForCollisions);
        }

        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
            go.GetOrAddComponent<CollisionListener>().Init(id, enter, stay, exit, collisionTypes);
        }
    }
}
