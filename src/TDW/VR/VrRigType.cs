namespace TDW.VR
{
    /// <summary>
    /// The VR rigs, one for each rig class. The rig's prefab is Resources/VR/ + the member's name.
    /// </summary>
    public enum VrRigType
    {
        oculus_leap_motion,
        oculus_leap_motion_phys_hands
    }
}
