/*
 * Destroys the shared compass rose if one exists; otherwise the command just completes.
 */
using UnityEngine;

namespace TDWInput
{
    public class DestroyCompassRose : CompassRoseCommand
    {
        public override void Do()
        {
            if (compassRose != null)
            {
                Object.Destroy(compassRose);
            }
            isDone = true;
        }
    }
}
