/*
 * Replaces any existing compass rose with a new instance of the compass_rose resource, placed at
 * position and parented under the scene root.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class AddCompassRose : CompassRoseCommand
    {
        public Vector3 position = Vector3.zero;

        public override void Do()
        {
            // The static reference is shared, so running this again destroys the previous instance
            // instead of stacking copies.
            if (compassRose != null)
            {
                Object.Destroy(compassRose);
            }

            compassRose = Object.Instantiate(Resources.Load<GameObject>("compass_rose"));
            compassRose.name = "compass_rose";
            compassRose.transform.position = position;
            compassRose.transform.parent = SimulationManager.Instance.sceneRoot.transform;

            isDone = true;
        }
    }
}
