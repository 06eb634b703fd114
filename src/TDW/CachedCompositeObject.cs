/*
 * Wraps a model whose hierarchy holds several rigidbodies and creates one cached sub-object for
 * each child rigidbody other than the root's own. Each child is classified by its components, in
 * this order: hinge with motor, hinge with spring, plain hinge, light, configurable joint,
 * otherwise a generic sub-object. Each one is registered with the scene root and kept in
 * subObjects. Sub-IDs come from a Random seeded with the parent id, so the same id and child order
 * give the same sub-IDs. When the early-destroy event reports this object's own GameObject, the
 * list is cleared and the handler unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TDW
{
    public class CachedCompositeObject : CachedModel
    {
        public List<CachedSubObject> subObjects = new List<CachedSubObject>();

        public CachedCompositeObject(GameObject go, int id, string modelName, string category, string url, float scaleFactor) : base(go, id, modelName, category, url, scaleFactor)
        {
            // Seeded with the parent id so the sequence of sub-IDs repeats for the same parent and
            // the same child order.
            System.Random rng = new System.Random(id);
            // GetComponentsInChildren also returns the root's own Rigidbody, which the check below
            // skips.
            foreach (Rigidbody subObj in go.GetComponentsInChildren<Rigidbody>())
            {
                // rigidbody is the root's Rigidbody, set by the CachedRigidbodyObject constructor
                // before this body runs.
                if (!subObj.Equals(rigidbody))
                {
                    int subID = rng.Next();
                    CachedSubObject sub;
                    HingeJoint hinge = subObj.GetComponent<HingeJoint>();
                    if (hinge != null)
                    {
                        // Motor is tested before spring, so a hinge with both flags set becomes a
                        // CachedMotor.
                        if (hinge.useMotor) sub = new CachedMotor(id, subObj.gameObject, subID, category, hinge);
                        else if (hinge.useSpring) sub = new CachedSpring(id, subObj.gameObject, subID, category, hinge);
                        else sub = new CachedHinge(id, subObj.gameObject, subID, category, hinge);
                    }
                    else
                    {
                        Light light = subObj.GetComponent<Light>();
                        // A light is only looked for when there is no hinge, and a configurable
                        // joint only when there is no light either.
                        if (light != null) sub = new CachedLight(id, subObj.gameObject, subID, category, light);
                        else
                        {
                            ConfigurableJoint joint = subObj.GetComponent<ConfigurableJoint>();
                            if (joint != null) sub = new CachedConfigureableJoint(id, subObj.gameObject, subID, category, joint);
                            else sub = new CachedSubObject(id, subObj.gameObject, subID, category);
                        }
                    }

                    SimulationManager.Instance.sceneRoot.CacheSubObject(sub);
                    subObjects.Add(sub);
                }
            }

            // The handler is removed in OnDestroyEarly, once this object's GameObject is being
            // destroyed.
            SimulationManager.Instance.sceneRoot.onDestroyEarly += OnDestroyEarly;
        }

        private void OnDestroyEarly(GameObject go)
        {
            // The event fires for any destroyed GameObject, so others are ignored here.
            if (!go.Equals(this.go)) return;
            subObjects.Clear();
            SimulationManager.Instance.sceneRoot.onDestroyEarly -= OnDestroyEarly;
        }
    }
}
