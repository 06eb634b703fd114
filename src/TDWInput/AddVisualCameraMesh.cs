/*
 * Attaches a copy of the visual_camera_mesh resource as a child of the chosen image sensor.
 */
using UnityEngine;

namespace TDWInput
{
    public class AddVisualCameraMesh : SensorContainerCommand
    {
        public Vector3 position = new Vector3(0, 0, -.06f);
        public Vector3 scale = Vector3.one;
        protected override void DoSensor(ImageSensor sensor)
        {
            var visualCamera = Resources.Load<GameObject>("visual_camera_mesh");
            var model = Object.Instantiate(visualCamera);
            model.transform.parent = sensor.transform;
            // Position and scale are local to the sensor, so the default offset puts the mesh 0.06
            // units behind it along local z.
            model.transform.localPosition = position;
            model.transform.localScale = scale;
        }
    }
}
