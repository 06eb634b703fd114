/*
 * A humanoid whose frame step also refreshes the SMPLBlendshapes pose blend values.
 */
using UnityEngine;

namespace TDW
{
    public class CachedSmplHumanoid : CachedHumanoid
    {
        private readonly SMPLBlendshapes smplBlendshapes;
        
        public CachedSmplHumanoid(GameObject go, int id) : base(go, id)
        {
            smplBlendshapes = go.GetComponentInChildren<SMPLBlendshapes>();
        }

        public override void AdvanceOneFrame()
        {
            // Runs first so the blend values follow the newly evaluated pose; setPoseBlendValues
            // is still called when nothing is playing.
            base.AdvanceOneFrame();
            smplBlendshapes.setPoseBlendValues();
        }
    }
}
