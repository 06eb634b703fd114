using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Collision detection modes; each value is the engine's CollisionDetectionMode it is cast to.
    /// </summary>
    public enum DetectionMode
    {
        discrete = (int)CollisionDetectionMode.Discrete,
        continuous = (int)CollisionDetectionMode.Continuous,
        continuous_dynamic = (int)CollisionDetectionMode.ContinuousDynamic,
        continuous_speculative = (int)CollisionDetectionMode.ContinuousSpeculative
    }
}
