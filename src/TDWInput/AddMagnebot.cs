/*
 * Loads and clones the Magnebot prefab from Resources, moves its articulation root to the
 * requested pose, initializes it, moves it into the scene at index 1 and caches it under id.
 */
using UnityEngine;
using TDW;
using TDW.Robotics;
using UnityEngine.SceneManagement;

namespace TDWInput {
    public class AddMagnebot : Command {
        private const string PREFAB_PATH = "Robots/magnebot";

        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
        public int id;

        public override void Do() {
            GameObject root = Object.Instantiate(Resources.Load<GameObject>(PREFAB_PATH));

            Magnebot mag = root.GetComponent<Magnebot>();
            // The pose is set through TeleportRoot on the root ArticulationBody, and rotation is
            // read as Euler degrees.
            mag.GetComponent<ArticulationBody>().TeleportRoot(position, Quaternion.Euler(rotation));
            
            mag.Init();

            // A second scene must be loaded, or GetSceneAt(1) throws.
            SceneManager.MoveGameObjectToScene(mag.gameObject, SceneManager.GetSceneAt(1));
            SimulationManager.Instance.sceneRoot.CacheMagnebot(new CachedMagnebot(mag.gameObject, id));
            isDone = true;
        }
    }
}
