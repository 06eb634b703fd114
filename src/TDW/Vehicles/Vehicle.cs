/*
 * Runs a child vehicle controller's update on two physics-step events; it subscribes in Awake and
 * unsubscribes in OnDestroy, so the events no longer call the controller once this object is
 * destroyed.
 */
using UnityEngine;

namespace TDW.Vehicles
{
    public class Vehicle : MonoBehaviour
    {
        EVP.VehicleController vehicleController;

        void Awake()
        {
            vehicleController = GetComponentInChildren<EVP.VehicleController>();
            NetworkManager.onSimulatePhysics += vehicleController.DoUpdate;
            TDWInput.StepPhysics.onStep += vehicleController.DoUpdate;
        }

        void OnDestroy()
        {
            NetworkManager.onSimulatePhysics -= vehicleController.DoUpdate;
            TDWInput.StepPhysics.onStep -= vehicleController.DoUpdate;
        }
    }
}
