/*
 * Removes an avatar from the scene root's dictionary and destroys its GameObject through the scene
 * root's cache.
 */
using UnityEngine;
using System.Collections.Generic;
using TDW;

namespace TDWInput
{
    public class DestroyAvatar : AvatarCommand
    {
        public override void Do()
        {
            // The avatar is fetched before removal because the Avatar lookup reads the same
            // dictionary.
            var avatar = Avatar;
            SimulationManager.Instance.sceneRoot.avatars.Remove(avatar_id);
            SimulationManager.Instance.sceneRoot.DestroyInCache(avatar.gameObject);
            isDone = true;
        }
    }
}
