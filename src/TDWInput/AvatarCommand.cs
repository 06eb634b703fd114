/*
 * Base for commands that act on one avatar, looked up by avatar_id in the scene root's avatar
 * dictionary and cached after the first successful lookup.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public abstract class AvatarCommand : Command
    {
        private AvatarBase avatar;
        private Transform sensorContainer;

        public string avatar_id = "a";

        protected AvatarBase Avatar
        {
            get
            {
                if (avatar == null)
                {
                    if(!SimulationManager.Instance.sceneRoot.avatars.ContainsKey(avatar_id))
                    {
                        SendLogMessages.LogError("Could not find avatar with ID: " + avatar_id, GetType());
                        // An unknown ID logs an error and returns null without caching, so each
                        // later access retries the lookup and callers must handle null themselves.
                        return null;
                    }
                    else
                    {
                        avatar = SimulationManager.Instance.sceneRoot.avatars[avatar_id];
                    }
                }
                return avatar;
            }
        }
    }
}
