/*
 * Loads one of four primitive prefabs, using the enum name as the file name inside the Primitives
 * folder. It caches the result as a primitive of that type.
 */
namespace TDWInput {
  public class LoadPrimitiveFromResources : LoadGameObjectFromResources {
    public enum PrimitiveType {
      Cylinder,
      Cube,
      Sphere,
      Plane,
    }

    const string DIRECTORY = "Primitives";

    public PrimitiveType primitive_type;

    protected override string GetPath() {
      return System.IO.Path.Combine(DIRECTORY, primitive_type.ToString());
    }

    protected override void CacheObject(UnityEngine.GameObject go, int id) {
      TDW.SimulationManager.Instance.sceneRoot.CachePrimitive(go, id, primitive_type);
    }
  }
}
