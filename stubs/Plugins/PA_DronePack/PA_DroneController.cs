// Plain stand-in of the PA Drone Pack plug-in: the flight controller's settings; nothing flies it here.
using UnityEngine;

namespace PA_DronePack
{
    public class PA_DroneController : MonoBehaviour
    {
        public float forwardSpeed;
        public float backwardSpeed;
        public float leftSpeed;
        public float rightSpeed;
        public float riseSpeed;
        public float lowerSpeed;
        public float acceleration;
        public float deceleration;
        public float stability;
        public float turnSensitivty;
        public Vector3 startPosition;
        public bool motorOn;
    }
}
