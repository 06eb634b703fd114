/*
 * Plays a preloaded animation clip on a humanoid by building a manually timed PlayableGraph that
 * mixes the clip equally with the animator's own controller. SetAnimation must run first: it stops
 * any current animation, builds the graph and works out the step length and the frame count. Each
 * AdvanceOneFrame evaluates the graph by one step until the counter reaches frameCount. It then
 * calls StopAnimation, which destroys the graph, detaches AdvanceOneFrame from StepPhysics.onStep
 * and NetworkManager.onSimulatePhysics, and fires onEndAnimation, and after that it calls the
 * EndAnimation hook. Subclasses can override AdvanceOneFrame and EndAnimation.
 */
using System;
using TDWInput;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace TDW
{
    public class CachedHumanoid : CachedObject
    {
        public const string CATEGORY = "humanoid";
        /// <summary>
        /// Weight given to each of the two mixer inputs on every frame, so the clip and the
        /// controller contribute equally.
        /// </summary>
        private const float WEIGHT = 0.5f;

        public Action onEndAnimation;
      
        private readonly Animator animator;
    
        private PlayableGraph playableGraph;
        private AnimationMixerPlayable mixerPlayable;
        /// <summary>
        /// Step counter, reset to 0 by StopAnimation.
        /// </summary>
        private int frame;

        /// <summary>
        /// Number of clip frames; playback stops once frame reaches this value.
        /// </summary>
        private int frameCount;
        private float secondsPerFrame;
        private bool playing;

        public CachedHumanoid(GameObject go, int id) : base(go, id, CATEGORY)
        {
            animator = go.GetComponent<Animator>();
        }

        public void SetAnimation(String name, int framerate, bool forward)
        {
            // If the clip is not in the cache, the call logs an error and any animation already
            // playing keeps running.
            if (!AssetBundleCommand<AnimationClip>.cache.ContainsKey(name))
            {
                SendLogMessages.LogError("Animation clip hasn't been loaded: " + name, GetType());
                return;
            }
            
            // Destroys the previous graph before a new one replaces it; this also fires
            // onEndAnimation for the interrupted animation.
            if (playing) StopAnimation();
            playing = true;
            playableGraph = PlayableGraph.Create();

            var clip = AssetBundleCommand<AnimationClip>.cache[name].obj;

            // Two inputs: slot 0 receives the clip and slot 1 receives the animator controller.
            mixerPlayable = AnimationMixerPlayable.Create(playableGraph, 2, false);

            var output = AnimationPlayableOutput.Create(playableGraph, "Animation", animator);
            
            var clipPlayable = AnimationClipPlayable.Create(playableGraph, clip);

            var controllerPlayable = AnimatorControllerPlayable.Create(playableGraph, animator.runtimeAnimatorController);

            playableGraph.Connect(clipPlayable, 0, mixerPlayable, 0);
            playableGraph.Connect(controllerPlayable, 0, mixerPlayable, 1);

            clipPlayable.SetApplyFootIK(true);

            // A speed of -1 makes the mixer play backwards.
            if (!forward) mixerPlayable.SetSpeed(-1);

            output.SetSourcePlayable(mixerPlayable);

            // In manual mode the graph only advances when AdvanceOneFrame calls Evaluate.
            playableGraph.SetTimeUpdateMode(DirectorUpdateMode.Manual);

            // Example: framerate 60 gives steps of about 0.0167 s; zero or a negative value falls
            // back to the clip's own rate.
            if (framerate > 0) secondsPerFrame = 1f / framerate;
            else secondsPerFrame = 1f / clip.frameRate;

            // Truncated to an integer; a 30 fps clip lasting 2 s gives 60. The count comes from
            // the clip's own rate, so a custom framerate changes how much clip time each step
            // covers, not the number of steps.
            frameCount = (int) (clip.frameRate * clip.length);
        }
    
        public void StopAnimation()
        {
            // A failed Destroy raised as ArgumentException is only logged, so the rest of the
            // cleanup still runs.
            try
            {
                playableGraph.Destroy();
            }
            catch (ArgumentException e)
            {
                SendLogMessages.LogWarning(e.Message, GetType());
            }

            StepPhysics.onStep -= AdvanceOneFrame;
            NetworkManager.onSimulatePhysics -= AdvanceOneFrame;
            frame = 0;
            playing = false;
            // Fires on every stop, including one caused by SetAnimation replacing the current
            // animation.
            onEndAnimation?.Invoke();
        }

        public virtual void AdvanceOneFrame()
        {
            if (!playing) return;
            mixerPlayable.SetInputWeight(0, WEIGHT);
            mixerPlayable.SetInputWeight(1, WEIGHT);
            // The graph is evaluated before the end check, so a full run makes frameCount + 1
            // evaluations (frames 0 through frameCount).
            playableGraph.Evaluate(secondsPerFrame);
            if (frame == frameCount)
            {
                StopAnimation();
                EndAnimation();
                return;
            }

            frame++;
        }

        /// <summary>
        /// Hook for subclasses; it runs only when a clip reaches its end, not when StopAnimation is
        /// called directly.
        /// </summary>
        public virtual void EndAnimation()
        {
            
        }
    }
}
