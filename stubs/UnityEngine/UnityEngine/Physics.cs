// Plain stand-in of the Unity engine: Physics.Simulate integrates the rigidbodies; no contact solving.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool autoSimulation { get; set; } = true;

        public static float sleepThreshold { get; set; } = 0.005f;

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Advances every rigidbody of the active objects by step seconds.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.Integrate(step);
            }
        }

        /// <summary>
        /// The nearest hit on the bounds of the enabled colliders of active objects on the mask's layers.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit hit, maxDistance) &&
                    (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }

    public class Rigidbody : Component
    {
        private Vector3 force;
        private Vector3 torque;
        private Vector3? movePosition;
        private bool sleeping;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float mass { get; set; } = 1;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public bool IsSleeping()
        {
            return sleeping;
        }

        /// <summary>
        /// A force acts over the next step; an impulse changes the velocity at once.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            force += Split(f, mode, out Vector3 change);
            velocity += change;
        }

        /// <summary>
        /// The force at a point also turns the body about its position.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 point, ForceMode mode = ForceMode.Force)
        {
            AddForce(f, mode);
            AddTorque(Vector3.Cross(point - transform.position, f), mode);
        }

        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            torque += Split(t, mode, out Vector3 change);
            angularVelocity += change;
        }

        /// <summary>
        /// Wakes the body and splits v by mode: what acts over the next step (returned) and the change of
        /// velocity at once. A kinematic body takes neither.
        /// </summary>
        private Vector3 Split(Vector3 v, ForceMode mode, out Vector3 change)
        {
            sleeping = false;
            if (isKinematic) v = Vector3.zero;
            change = mode == ForceMode.Impulse ? v / mass : Vector3.zero;
            return mode == ForceMode.Force ? v : Vector3.zero;
        }

        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * t, mode);
        }

        /// <summary>
        /// The body is moved there at the next step.
        /// </summary>
        public void MovePosition(Vector3 p)
        {
            movePosition = p;
        }

        /// <summary>
        /// Gravity, forces and drag, then the pose; a body whose mass-normalised kinetic energy falls under
        /// Physics.sleepThreshold sleeps until a force wakes it. The inertia is taken as the mass.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (movePosition.HasValue)
            {
                transform.position = movePosition.Value;
                movePosition = null;
            }
            if (isKinematic || sleeping)
            {
                force = torque = Vector3.zero;
                return;
            }
            velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            angularVelocity += torque / mass * dt;
            velocity *= 1 / (1 + drag * dt);
            angularVelocity *= 1 / (1 + angularDrag * dt);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
            sleeping = 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude) < Physics.sleepThreshold;
        }
    }
}
