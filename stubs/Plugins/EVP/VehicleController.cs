// Plain stand-in of the Edy's Vehicle Physics plug-in: the controller is updated by hand and has no inputs to apply.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        /// <summary>
        /// The number of updates run so far.
        /// </summary>
        public int updates;

        /// <summary>
        /// One vehicle update (one physics step).
        /// </summary>
        public void DoUpdate()
        {
            updates++;
        }
    }
}
