/*
 * Caches a rigidbody object in the "drone" category, together with the first drone controller
 * found in its hierarchy.
 */
using PA_DronePack;
using UnityEngine;

namespace TDW
{
    public class CachedDrone : CachedRigidbodyObject
    {
        public readonly PA_DroneController drone;
    
        public CachedDrone(GameObject go, int id) : base(go, id, "drone")
        {
            drone = go.GetComponentInChildren<PA_DroneController>();
        }
    }
}
