/*
 * Installs a cached HDRI material as the scene skybox: it switches the material to the
 * Skybox/Cubemap shader, sets the exposure, a rotation clamped to 0..360 and the sun's angles and
 * intensity, then refreshes the environment lighting.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace TDWInput
{
    public class AddHdriSkybox : AddObjectCommand<Material> {
        public float exposure;
        public float initial_skybox_rotation;
        public float sun_elevation;
        public float sun_initial_angle;
        public float sun_intensity;

        protected override Material Instantiate() {
            // Returns the cached material itself, so the shader change and skybox settings apply
            // to that shared asset.
            return cache[name].obj;
        }

        protected override void InitObject()
        {
            obj.shader = Shader.Find("Skybox/Cubemap");
        }

        protected override void End(Material obj) {
            RenderSettings.skybox = obj;
            RenderSettings.skybox.SetFloat("_Exposure", exposure);
            // For example, -30 becomes 0 and 400 becomes 360.
            RenderSettings.skybox.SetFloat("_Rotation", Mathf.Min(Mathf.Max(initial_skybox_rotation, 0f), 360f));
            // The sun keeps its current z angle.
            RenderSettings.sun.transform.eulerAngles = new Vector3(sun_elevation, sun_initial_angle, RenderSettings.sun.transform.eulerAngles.z);
            RenderSettings.sun.intensity = sun_intensity;
            
            // Async GI updates. The environment updates spread over time
            DynamicGI.UpdateEnvironment();
            isDone = true;
        }
    }
}
