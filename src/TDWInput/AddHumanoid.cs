/*
 * Adds a humanoid registered as a CachedHumanoid, with no extra setup.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class AddHumanoid : AddHumanoidCommand<CachedHumanoid>
    {
        protected override void EndHumanoid(GameObject obj)
        {
        }
    }
}
