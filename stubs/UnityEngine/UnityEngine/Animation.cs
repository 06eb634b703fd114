// Plain stand-in of the Unity engine: animation clips and the Animator (no poses are computed).
namespace UnityEngine
{
    /// <summary>
    /// frameRate and length are settable so that asset descriptors can give them.
    /// </summary>
    public class AnimationClip : Object
    {
        public float frameRate { get; set; } = 30f;

        /// <summary>
        /// The length in seconds.
        /// </summary>
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
