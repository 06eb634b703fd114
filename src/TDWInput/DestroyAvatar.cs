using UnityEngine;
using System.Collections.Generic;
using TDW;

namespace TDWInput
{
    public class DestroyAvatar : AvatarCommand
    {
        public override void Do()
        {
            // The avatar is looked up before its ID is removed, so the lookup still succeeds.
            var GO = Avatar;
            SimulationManager.Instance.sceneRoot.avatars.Remove(avatar_id);
            SimulationManager.Instance.sceneRoot.DestroyInCache(GO.gameObject);
            isDone = true;
        }
    }
}
