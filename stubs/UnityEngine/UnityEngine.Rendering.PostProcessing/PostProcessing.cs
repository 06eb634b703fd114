// Plain stand-in of the post-processing package (UnityEngine.Rendering.PostProcessing): settings only, no effects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing,
            SubpixelMorphologicalAntialiasing,
            TemporalAntialiasing
        }

        public Antialiasing antialiasingMode;
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            T effect = CreateInstance<T>();
            settings.Add(effect);
            return effect;
        }

        /// <summary>
        /// The profile's own settings of type T, or null and false.
        /// </summary>
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    public class ParameterOverride<T>
    {
        public T value;
    }

    public class FloatParameter : ParameterOverride<float>
    {
    }

    public class DepthOfField : PostProcessEffectSettings
    {
        /// <summary>
        /// The distance to the point of focus, in metres.
        /// </summary>
        public FloatParameter focusDistance = new FloatParameter { value = 10f };

        /// <summary>
        /// The distance between the lens and the film, in millimetres.
        /// </summary>
        public FloatParameter focalLength = new FloatParameter { value = 50f };
    }
}
