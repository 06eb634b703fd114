/*
 * Base for commands that add a humanoid: Instantiate clones the cached prefab, and End places and
 * rotates it, strips the clone suffix, parents it under the scene root and runs the subclass hook
 * EndHumanoid. It then builds a T from the object and id and caches it. The overrides are sealed,
 * so subclasses only choose T and fill EndHumanoid.
 */
using System;
using UnityEngine;
using TDW;
using Object = UnityEngine.Object;

namespace TDWInput
{
    public abstract class AddHumanoidCommand<T> : AddObjectCommand<GameObject> where T : CachedHumanoid {
        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;

        public int id;

        protected abstract void EndHumanoid(GameObject obj);
        
        protected sealed override GameObject Instantiate() {
            return Object.Instantiate(cache[name].obj);
        }

        protected sealed override void InitObject()
        {
        }

        protected sealed override void End(GameObject obj) {
            // A null object is logged and the command still sets isDone, without EndHumanoid or
            // caching.
            if (obj == null)
            {
                SendLogMessages.LogError("Tried to create null object.", GetType());
                isDone = true;
                return;
            }
            
            obj.transform.position = position;
            obj.transform.eulerAngles = rotation;
            
            obj.name = obj.name.Replace("(Clone)", "");
            obj.transform.parent = SimulationManager.Instance.sceneRoot.transform;

            EndHumanoid(obj);
            
            // T needs a public constructor that accepts a GameObject and an int, or
            // Activator.CreateInstance throws.
            var cachedHumanoid = Activator.CreateInstance(typeof(T), obj, id) as T;
            TDW.SimulationManager.Instance.sceneRoot.CacheHumanoid(cachedHumanoid);
            isDone = true;
        }
    }
}
