/*
 * Adds a segmentation color to the cached object. Collision listening goes to the object's
 * SemanticMaterial when it has one, otherwise to a CollisionListener component.
 */
using System;
using Obi;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TDW
{
    public class CachedObject : CachedObjectBase
    {
        public readonly Color color;

        public CachedObject(GameObject go, int id, string category) : base(go, id, category)
        {
            // The id is passed by ref and can be changed, so it is written back here, replacing
            // the value the base constructor stored.
            SimulationManager.Instance.sceneRoot.SetSegmentationColor(go, ref id, out color, category);
            this.id = id;
        }

        /// <summary>
        /// Variant that uses a color given by the caller instead of one assigned by the scene root.
        /// </summary>
        public CachedObject(GameObject go, int id, Color color, string category) : base(go, id, category)
        {
            this.color = color;
            SimulationManager.Instance.sceneRoot.SetSegmentationColor(go, ref id, color, category);
            this.id = id;
        }

        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
            // Does nothing once the GameObject is gone.
            if (go == null) return;
            SemanticMaterial material = go.GetComponent<SemanticMaterial>();

            // When a SemanticMaterial is present it handles collisions, and no CollisionListener
            // is added.
            if (material)
            {
                material.Init(id, enter, stay, exit, collisionTypes);
                return;
            }
            
            go.GetOrAddComponent<CollisionListener>().Init(id, enter, stay, exit, collisionTypes);
        }
    }
}
