/*
 * Selects one of a robot's two arms: left or right.
 */
namespace TDW.Robotics
{
    public enum Arm
    {
        left,
        right
    }
}
