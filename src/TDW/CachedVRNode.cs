/*
 * Caches a rigidbody object in the "vr_node" category with no extra state.
 */
using UnityEngine;

namespace TDW
{
    public class CachedVRNode : CachedRigidbodyObject
    {
        public CachedVRNode(GameObject go, int id) : base(go, id, "vr_node") {}
    }
}
