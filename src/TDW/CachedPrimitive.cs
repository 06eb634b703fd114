/*
 * Caches a rigidbody object loaded as a primitive, in the "PRIMITIVE" category, and records its
 * primitive type.
 */
using TDWInput;
using UnityEngine;

namespace TDW
{
    public class CachedPrimitive : CachedRigidbodyObject
    {
        public readonly LoadPrimitiveFromResources.PrimitiveType primitiveType;

        public CachedPrimitive(GameObject go, int id, LoadPrimitiveFromResources.PrimitiveType primitiveType) : base(go, id, "PRIMITIVE")
        {
            this.primitiveType = primitiveType;
        }
    }
}
