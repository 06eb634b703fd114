/*
 * Extends the rigidbody cache with the model's name, source url and scale factor, all fixed at
 * construction.
 */
using UnityEngine;

namespace TDW
{
    public class CachedModel : CachedRigidbodyObject
    {
        public readonly string model_name;
        public readonly string url;
        public readonly float scaleFactor;
    
        public CachedModel(GameObject go, int id, string modelName, string category, string url, float scaleFactor) : base(go, id, category)
        {
            this.url = url;
            this.scaleFactor = scaleFactor;
            model_name = modelName;
        }
    }
}
