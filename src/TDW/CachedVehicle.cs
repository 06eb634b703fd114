/*
 * Caches a rigidbody object in the "vehicle" category, together with the first VehicleController
 * found in its hierarchy.
 */
using EVP;
using UnityEngine;

namespace TDW
{
    public class CachedVehicle : CachedRigidbodyObject
    {
        public readonly VehicleController vehicle;
        public CachedVehicle(GameObject go, int id) : base(go, id, "vehicle")
        {
            vehicle = go.GetComponentInChildren<VehicleController>();
        }
    }
}
