// Plain stand-in of the Unity engine: lights, reflection probes and the scene's render settings (their
// values only; nothing is lit).
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        /// <summary>
        /// Serialized under the engine's own name: a descriptor's "type" key names the component.
        /// </summary>
        [SerializeField] private LightType m_Type = LightType.Point;

        public LightType type { get { return m_Type; } set { m_Type = value; } }

        public float intensity { get; set; } = 1;

        public Color color { get; set; } = Color.white;
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public class ReflectionProbe : Behaviour
    {
        public ReflectionProbeMode mode { get; set; }

        public ReflectionProbeRefreshMode refreshMode { get; set; }

        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; }

        public Vector3 size { get; set; } = new Vector3(10, 10, 10);
    }

    public static class RenderSettings
    {
        /// <summary>
        /// Scenes start with a default skybox material.
        /// </summary>
        public static Material skybox { get; set; } = new Material();

        private static Light sunLight;

        /// <summary>
        /// Unless one is set, the brightest active directional light is the sun.
        /// </summary>
        public static Light sun
        {
            get
            {
                return sunLight != null ? sunLight : Object.FindObjectsOfType<Light>().Where(l => l.type == LightType.Directional)
                    .OrderByDescending(l => l.intensity).FirstOrDefault();
            }
            set { sunLight = value; }
        }
    }

    public static class DynamicGI
    {
        /// <summary>
        /// Nothing to update: there is no lighting.
        /// </summary>
        public static void UpdateEnvironment()
        {
        }
    }
}
