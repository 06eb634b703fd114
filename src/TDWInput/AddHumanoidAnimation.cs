/*
 * End only sets isDone, Instantiate returns the cached AnimationClip itself rather than a copy,
 * and InitObject does nothing.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class AddHumanoidAnimation : AddObjectCommand<AnimationClip> {
        
        protected override void End(AnimationClip clip) {
            isDone = true;
        }

        protected override AnimationClip Instantiate() {
            return cache[name].obj;
        }

        protected override void InitObject()
        {
        }

    }
}
