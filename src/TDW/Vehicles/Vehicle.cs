using UnityEngine;
using UnityEvent = TDWInput.StepPhysics;

namespace TDW.Vehicles
{
    public class Vehicle : MonoBehaviour
    {
        EVP.VehicleController vehicleController;

        /// <summary>
        /// A VehicleController must exist in the children when Awake runs. Its update is driven by
        /// both step events until OnDestroy.
        /// </summary>
        void Awake()
        {
            vehicleController = GetComponentInChildren<EVP.VehicleController>();
            NetworkManager.onSimulatePhysics += vehicleController.DoUpdate;
            UnityEvent.onStep += vehicleController.DoUpdate;
        }

        void OnDestroy()
        {
            NetworkManager.onSimulatePhysics -= vehicleController.DoUpdate;
            UnityEvent.onStep -= vehicleController.DoUpdate;
        }
    }
}
