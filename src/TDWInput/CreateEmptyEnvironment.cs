/*
 * Registers an environment volume with the scene root, centered at center, with bounds defaulting
 * to 10 on each axis.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class CreateEmptyEnvironment : Command
    {
        private const float DEFAULT_BOUNDS = 10;
        public Vector3 center = Vector3.zero;
        public Vector3 bounds = new Vector3(DEFAULT_BOUNDS,DEFAULT_BOUNDS,DEFAULT_BOUNDS);
        public override void Do()
        {
            SimulationManager.Instance.sceneRoot.envData.Add(new EnvData(0, center, bounds));
            isDone = true;
        }
    }
}
