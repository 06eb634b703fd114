/*
 * Aims the image sensor at another avatar, looked up by target_avatar_id rather than through the
 * Avatar property.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class LookAtAvatar : SensorContainerCommand
    {
        public string target_avatar_id;
        public bool use_centroid;
        protected override void DoSensor(ImageSensor sensor)
        {
            if(!SimulationManager.Instance.sceneRoot.avatars.ContainsKey(target_avatar_id))
            {
                SendLogMessages.LogWarning("Could not find avatar of ID " + target_avatar_id, GetType());
                return;
            }
            var avatar = SimulationManager.Instance.sceneRoot.avatars[target_avatar_id];
            // With use_centroid, the target is the center of bounds computed over the target
            // avatar's GameObject instead of its transform position.
            var target = use_centroid ? UtilExtensionMethods.CalculateBounds(avatar.gameObject).center : avatar.transform.position;
            sensor.transform.LookAt(target);
        }
    }
}
