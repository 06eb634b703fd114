/*
 * Gives each component type one lazily created instance, held in a static field for each closed
 * generic type; disabling that instance drops the reference.
 */
using UnityEngine;

namespace TDW
{
    /// <summary>
    /// Singleton pattern
    /// https://unity.com/how-to/learn/design-patterns-the-singleton-pattern/create-basic-singleton
    /// </summary>
    /// <typeparam name="T">The type of singleton.</typeparam>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var manager = new GameObject();
                    // If no scene root is set yet, the new manager object stays at the scene's top
                    // level.
                    if (SimulationManager.Instance.sceneRoot != null)
                        manager.transform.parent = SimulationManager.Instance.sceneRoot.transform;
                    manager.name = typeof(T).ToString();
                    instance = manager.AddComponent<T>();
                }

                return instance;
            }
        }

        protected virtual void OnDisable()
        {
            instance = null;
        }
    }
}
