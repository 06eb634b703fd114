/*
 * Turns a loaded prefab into a scene object. It instantiates the prefab, sets its world position
 * and Euler rotation, and parents it to the scene root. It then ensures a Rigidbody and lets the
 * subclass cache the object under id.
 */
using UnityEngine;

namespace TDWInput {
  public abstract class LoadGameObjectFromResources : LoadFromResources<GameObject> {
    public int id;
    public Vector3 position = Vector3.zero;
    public Vector3 orientation = Vector3.zero;

    protected abstract void CacheObject(GameObject go, int id);

    protected sealed override void DoLoaded(GameObject obj) {
      var go = Object.Instantiate(obj);
      go.transform.position = position;
      go.transform.eulerAngles = orientation;

      go.transform.parent = TDW.SimulationManager.Instance.sceneRoot.transform;

      go.GetOrAddComponent<Rigidbody>();

      CacheObject(go, id);
    }
  }
}
