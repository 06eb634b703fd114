// Plain stand-in of the Obi plug-in: actors, colliders and collision materials, no particle solver.
using UnityEngine;

namespace Obi
{
    /// <summary>
    /// The base of every Obi actor.
    /// </summary>
    public class ObiActor : MonoBehaviour
    {
    }

    public class ObiCloth : ObiActor
    {
    }

    /// <summary>
    /// A fluid emitter: it holds the number of its live particles.
    /// </summary>
    public class ObiEmitter : ObiActor
    {
        public int activeParticleCount;

        /// <summary>
        /// Kills every live particle.
        /// </summary>
        public void KillAll()
        {
            activeParticleCount = 0;
        }
    }

    public class ObiParticleAttachment : MonoBehaviour
    {
    }

    public class ObiCollider : MonoBehaviour
    {
        /// <summary>
        /// The collider's own collision material (null: the solver's default).
        /// </summary>
        public ObiCollisionMaterial CollisionMaterial;
    }

    public class ObiCollisionMaterial : ScriptableObject
    {
        public float dynamicFriction;
        public float staticFriction;
        public float stickiness;
        public float stickDistance;
        public Oni.MaterialCombineMode frictionCombine;
        public Oni.MaterialCombineMode stickinessCombine;
    }

    public static class Oni
    {
        /// <summary>
        /// How the values of two touching materials combine.
        /// </summary>
        public enum MaterialCombineMode
        {
            Average,
            Minimum,
            Multiply,
            Maximum
        }
    }
}
