/*
 * Adds a humanoid registered as a CachedReplicant; EndHumanoid adds no setup.
 */
using System;
using UnityEngine;
using TDW;
using Object = UnityEngine.Object;

namespace TDWInput
{
    public class AddReplicant : AddHumanoidCommand<CachedReplicant>
    {
        protected override void EndHumanoid(GameObject obj)
        {
        }
    }
}
