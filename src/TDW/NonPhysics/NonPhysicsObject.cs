using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TDW.NonPhysics
{
    /// <summary>
    /// An object with no rigidbody or physics colliders.
    /// </summary>
    /// <typeparam name="T">The type of object.</typeparam>
    /// <typeparam name="U">The type of component attached to the object.</typeparam>
    public abstract class NonPhysicsObject<T, U> : MonoBehaviour where T : NonPhysicsObject<T, U> where U : Component
    {
        /// <summary>
        /// All objects.
        /// </summary>
        private static Dictionary<int, T> objects = new Dictionary<int, T>();

        /// <summary>
        /// If True, this class has been initialized.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
		/// The object's ID.
		/// </summary>
		public int id;

        /// <summary>
        /// The component.
        /// </summary>
        public U component;

        /// <summary>
        /// The number of objects.
        /// </summary>
        public static int Count
        {
            get
            {
                return objects.Count;
            }
        }

        /// <summary>
        /// Add a new object.
        /// </summary>
        /// <param name="id">The ID of the object.</param>
        /// <param name="component">The object's component.</param>
        public static void Add(int id, U component)
        {
            // Subscribe once per closed generic type, since each T has its own static fields. The
            // flag stops RemoveAll being added twice to the unload event.
            if (!initialized)
            {
                Singleton<TDWScenesManager>.Instance.onEarlyUnloadScenes += RemoveAll;
                initialized = true;
            }
            // Reuses an existing T on the same GameObject rather than adding a second one.
            T obj = component.gameObject.GetOrAddComponent<T>();
            obj.component = component;
            // Dictionary.Add throws on a duplicate ID. The component is then already attached but
            // not tracked.
            objects.Add(id, obj);
            obj.transform.parent = SimulationManager.Instance.sceneRoot.transform;
        }

        /// <summary>
        /// Returns the object of type T with ID, or null if none.
        /// </summary>
        /// <param name="id">The ID of the object.</param>
        public static T Get(int id)
        {
            if (!objects.ContainsKey(id))
            {
                return default(T);
            }
            return objects[id];
        }

        /// <summary>
        /// Remove an object by ID.
        /// </summary>
        /// <param name="id">The ID of the object.</param>
        /// <returns>True if the object was found and destroyed.</returns>
        public static bool Remove(int id)
        {
            if (!objects.ContainsKey(id))
            {
                // An unknown ID is logged and reported as false instead of throwing.
                TDWInput.SendLogMessages.LogWarning("No non-physics object found with ID: " + id, typeof(T));
                return false;
            }
            // PreDestroy runs before Destroy while the component and its material are still valid.
            // The entry is dropped after, so Get returns null from then on.
            objects[id].PreDestroy();
            UnityEngine.Object.Destroy(objects[id].gameObject);
            objects.Remove(id);
            return true;
        }

        /// <summary>
        /// Remove all objects.
        /// </summary>
        public static void RemoveAll()
        {
            // Copy the keys first, because Remove edits the dictionary and a live enumeration
            // would throw.
            foreach (int k in (from o in objects select o.Key).ToArray())
            {
                Remove(k);
            }
            // Unsubscribe and reset so the next Add after a scene unload subscribes again.
            // RemoveAll may be called when nothing was ever added.
            if (initialized)
            {
                Singleton<TDWScenesManager>.Instance.onEarlyUnloadScenes -= RemoveAll;
                initialized = false;
            }
        }

        /// <summary>
        /// Optional event that is called just before destroying the object.
        /// </summary>
        protected virtual void PreDestroy()
        {
        }
    }
}
