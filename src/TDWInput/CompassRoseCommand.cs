/*
 * Shares one static compass rose instance across the compass rose commands.
 */
using UnityEngine;

namespace TDWInput
{
    public abstract class CompassRoseCommand : Command
    {
        protected static GameObject compassRose;
    }
}
