using TDW.VR;
using TDW.Obi;

namespace TDWInput
{
    public class SetVrObiCollisionMaterial : VrCommand
    {
        /// <summary>
        /// Used when friction is omitted. Stickiness and stick_distance then default to 0, and the
        /// combine modes to MaterialCombineMode's zero value.
        /// </summary>
        private const float default_dynamic_friction = 0.3f;
        private const float default_static_friction = 0.3f;

        /// <summary>The new stickiness. Set to 0 for no stickiness.</summary>
        public float stickiness;
        /// <summary>The new stick distance. Set to 0 for default distance.</summary>
        public float stick_distance;
        /// <summary>The way in which the friction value of two overlapping shapes will be combined.</summary>
        public MaterialCombineMode friction_combine;
        /// <summary>The way in which the stickiness value of two overlapping shapes will be combined.</summary>
        public MaterialCombineMode stickiness_combine;

        // @optional
        /// <summary>Dynamic friction. VR object friction when moving along colliding surfaces. Controls movement after the initial shove. Values range between 0 (slippery) and 1 (rough).</summary>
        public float dynamic_friction = default_dynamic_friction;
        /// <summary>Static friction. Overall VR object friction for colliding surfaces. Values range between 0 (slippery) and 1 (rough).</summary>
        public float static_friction = default_static_friction;

        protected override void DoVR()
        {
            // All values apply to the whole active rig object. Without a rig the base class logs
            // an error and nothing is set.
            TDW.Singleton<ObiManager>.Instance.SetCollisionMaterial
                (
                TDW.Singleton<VRManager>.Instance.activeVRRig.gameObject,
                this.dynamic_friction,
                this.static_friction,
                this.stickiness,
                this.stick_distance,
                this.friction_combine,
                this.stickiness_combine
                );
        }
    }
}
