/*
 * Sums the listed pass mask values into one integer and applies that integer to the avatar.
 */
using System.Collections.Generic;
using System.Linq;

namespace TDWInput
{
    public class SetPassMasks : AvatarCommand
    {
        public List<FBOutput.PassMask> pass_masks;

        public override void Do()
        {
            Avatar.SetPassMasks(pass_masks.Sum(p => (int)p));
            isDone = true;
        }
    }
}
