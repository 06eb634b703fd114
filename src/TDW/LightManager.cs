using System.Collections.Generic;
using UnityEngine;

namespace TDW
{
    /// <summary>
    /// The lights of the loaded scene: directional lights by index (in the order found) and all point lights.
    /// </summary>
    public class LightManager : Singleton<LightManager>
    {
        private readonly List<Light> directionalLights = new List<Light>();
        private readonly List<Quaternion> initialRotations = new List<Quaternion>();
        private readonly List<Light> pointLights = new List<Light>();

        /// <summary>
        /// Collects the scene's lights and remembers the directional lights' rotations. Runs after each scene load.
        /// </summary>
        public void Initialize()
        {
            directionalLights.Clear();
            initialRotations.Clear();
            pointLights.Clear();
            foreach (Light light in FindObjectsOfType<Light>())
            {
                if (light.type == LightType.Directional)
                {
                    directionalLights.Add(light);
                    initialRotations.Add(light.transform.rotation);
                }
                else if (light.type == LightType.Point)
                {
                    pointLights.Add(light);
                }
            }
        }

        /// <summary>
        /// Sets the intensity of the outdoor (directional) lights.
        /// </summary>
        public void SetLights(float intensity)
        {
            foreach (Light light in directionalLights)
            {
                light.intensity = intensity;
            }
        }

        /// <summary>
        /// Adds the amount to the light's intensity.
        /// </summary>
        public void AdjustDirectionalLightIntensityBy(int index, float intensity)
        {
            directionalLights[index].intensity += intensity;
        }

        /// <summary>
        /// Adds the amount to every point light's intensity.
        /// </summary>
        public void AdjustPointLightsIntensityBy(float intensity)
        {
            foreach (Light light in pointLights)
            {
                light.intensity += intensity;
            }
        }

        public void ResetDirectionalLightRotation(int index)
        {
            directionalLights[index].transform.rotation = initialRotations[index];
        }

        /// <summary>
        /// Rotates about the world axis.
        /// </summary>
        public void RotateDirectionalLightBy(int index, float angle, Utils.Axis axis)
        {
            directionalLights[index].transform.RotateBy(axis, angle, true);
        }

        public void SetDirectionalLightColor(int index, Color color)
        {
            directionalLights[index].color = color;
        }
    }
}
