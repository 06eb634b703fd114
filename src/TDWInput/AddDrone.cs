/*
 * Clones a cached drone prefab, copies the public speed, handling and motor settings into its
 * PA_DroneController, and switches child lights to match enable_lights. End then sets the position
 * and rotation, strips the clone suffix, parents the drone under the scene root and registers it
 * as a CachedDrone with id.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class AddDrone : AddObjectCommand<GameObject>
    {
        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
        public int id;

        public float forward_speed = 7f;
        public float backward_speed = 5f;
        public float right_speed = 5f;
        public float left_speed = 5f;
        public float rise_speed = 5f;
        public float drop_speed = 5f;
        public float acceleration = 0.3f;
        public float deceleration = 0.2f;
        public float stability = 0.1f;
        public float turn_sensitivity = 2f;
        public bool motor_on = true;
        public bool enable_lights;

        /// <summary>
        /// The prefab root needs a PA_DroneController; drop_speed goes to lowerSpeed, and position
        /// also becomes startPosition besides the transform set in End.
        /// </summary>
        protected override void InitObject()
        {
            var obj_ctrl = obj.GetComponent<PA_DronePack.PA_DroneController>();
            obj_ctrl.forwardSpeed = forward_speed;
            obj_ctrl.backwardSpeed = backward_speed;
            obj_ctrl.leftSpeed = left_speed;
            obj_ctrl.rightSpeed = right_speed;
            obj_ctrl.riseSpeed = rise_speed;
            obj_ctrl.lowerSpeed = drop_speed;
            obj_ctrl.acceleration = acceleration;
            obj_ctrl.deceleration = deceleration;
            obj_ctrl.stability = stability;
            obj_ctrl.turnSensitivty = turn_sensitivity;
            obj_ctrl.startPosition = position;
            obj_ctrl.motorOn = motor_on;

            var lights = obj.GetComponentsInChildren<Light>();

            // Every Light found on active children is set to the enable_lights value.
            foreach (var light in lights)
            {
                if (enable_lights)
                {
                    light.enabled = true;
                }
                else
                {
                    light.enabled = false;
                }
            }
        }

        protected sealed override GameObject Instantiate()
        {
            // Clones the cached prefab, so the cache entry itself is not changed.
            return Object.Instantiate(cache[name].obj);
        }

        protected sealed override void End(GameObject obj)
        {
            // A null object is logged and isDone is set as on success, with nothing cached.
            if (obj == null)
            {
                SendLogMessages.LogError("Tried to create null object.", GetType());
                isDone = true;
                return;
            }
            
            obj.transform.position = position;
            obj.transform.eulerAngles = rotation;
            
            // Object.Instantiate appends "(Clone)"; removing it keeps the name equal to the
            // prefab's.
            obj.name = obj.name.Replace("(Clone)","");
            obj.transform.parent = SimulationManager.Instance.sceneRoot.transform;
            
            CachedDrone cachedDrone = new CachedDrone(obj, id);
            TDW.SimulationManager.Instance.sceneRoot.CacheDrone(cachedDrone);
            
            isDone = true;
        }
    }
}
