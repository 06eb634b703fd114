/*
 * Sets the rendering order of the chosen image sensor's ImageSynthesis camera to render_order.
 */
namespace TDWInput
{
    public class SetRenderOrder : SensorContainerCommand
    {
        public int render_order;

        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.ImageSynthesis.SetCameraRenderingOrder(render_order);
        }
    }
}
