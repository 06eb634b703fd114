namespace TDW.VR
{
    /// <summary>
    /// The VR rigs, one member for each rig class, named after it. The rig's prefab is Resources/VR/ + the member's name.
    /// </summary>
    public enum VrRigType
    {
        OculusLeapMotionRig,
        OculusLeapMotionRigPhysHands
    }
}
