// Plain stand-in of the Unity engine: animation playables (time and connections only; no poses are computed).
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationMixerPlayable : IPlayable
    {
        private PlayableNode node;

        PlayableNode IPlayable.Node { get { return node; } }

        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount, bool normalizeWeights)
        {
            return new AnimationMixerPlayable { node = new PlayableNode(inputCount) };
        }
    }

    public struct AnimationClipPlayable : IPlayable
    {
        private PlayableNode node;

        PlayableNode IPlayable.Node { get { return node; } }

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            // Unlike Unity, this stub ignores clip, so the playable only keeps time and never
            // samples the clip.
            return new AnimationClipPlayable { node = new PlayableNode(0) };
        }

        /// <summary>
        /// Foot IK only changes poses, which are not computed here.
        /// </summary>
        public void SetApplyFootIK(bool value)
        {
        }
    }

    public struct AnimatorControllerPlayable : IPlayable
    {
        private PlayableNode node;

        PlayableNode IPlayable.Node { get { return node; } }

        public static AnimatorControllerPlayable Create(PlayableGraph graph, RuntimeAnimatorController controller)
        {
            return new AnimatorControllerPlayable { node = new PlayableNode(0) };
        }
    }

    public struct AnimationPlayableOutput : IPlayableOutput
    {
        private PlayableNode node;

        PlayableNode IPlayableOutput.Node { get { return node; } }

        /// <summary>
        /// The target Animator is ignored here, unlike Unity, where the output writes its pose to
        /// the target.
        /// </summary>
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput { node = graph.AddOutput() };
        }
    }
}
