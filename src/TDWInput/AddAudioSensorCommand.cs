/*
 * Ensures a T component exists on the avatar's sensor container, then destroys each AudioListener
 * whose GameObject is not that container, so listeners elsewhere in the scene are removed.
 */
using UnityEngine;

namespace TDWInput
{
    public abstract class AddAudioSensorCommand<T> : AvatarCommand where T: Component
    {
        public sealed override void Do()
        {
            var sensor = Avatar.SensorContainer.gameObject.GetOrAddComponent<T>();
            var listeners = Object.FindObjectsOfType<AudioListener>();
            for(var i = 0; i < listeners.Length; ++i)
            {
                if(!listeners[i].gameObject.Equals(sensor.gameObject))
                {
                    Object.Destroy(listeners[i]);
                }
            }
            isDone = true;
        }
    }
}
