// Plain stand-in of the Unity engine: playable graphs (time and connections only; no poses are computed).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public interface IPlayable
    {
        internal PlayableNode Node { get; }
    }

    public interface IPlayableOutput
    {
        internal PlayableNode Node { get; }
    }

    /// <summary>
    /// A playable or an output. An output's only input is its source playable.
    /// </summary>
    internal class PlayableNode
    {
        internal readonly PlayableNode[] inputs;
        internal double time;
        internal double speed = 1.0;

        internal PlayableNode(int inputCount)
        {
            inputs = new PlayableNode[inputCount];
        }

        /// <summary>
        /// Advances this playable's time and, scaled by its speed, that of its inputs.
        /// </summary>
        internal void Advance(double deltaTime)
        {
            time += deltaTime * speed;
            foreach (PlayableNode input in inputs) input?.Advance(deltaTime * speed);
        }
    }

    internal class GraphData
    {
        internal readonly List<PlayableNode> outputs = new List<PlayableNode>();
        internal bool destroyed;
    }

    public struct PlayableGraph
    {
        internal GraphData data;

        public static PlayableGraph Create()
        {
            return new PlayableGraph { data = new GraphData() };
        }

        internal PlayableNode AddOutput()
        {
            PlayableNode output = new PlayableNode(1);
            data.outputs.Add(output);
            return output;
        }

        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable where V : struct, IPlayable
        {
            destination.Node.inputs[destinationInputPort] = source.Node;
            return true;
        }

        /// <summary>
        /// Graphs here advance only on Evaluate, whatever the mode.
        /// </summary>
        public void SetTimeUpdateMode(DirectorUpdateMode value)
        {
        }

        public void Evaluate(float deltaTime)
        {
            foreach (PlayableNode output in data.outputs) output.Advance(deltaTime);
        }

        public void Destroy()
        {
            if (data == null || data.destroyed) throw new ArgumentException("The PlayableGraph is invalid.");
            data.destroyed = true;
        }
    }

    public enum DirectorUpdateMode
    {
        Manual = 3
    }

    public static class PlayableExtensions
    {
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable
        {
            playable.Node.speed = value;
        }

        /// <summary>
        /// Weights only blend poses, which are not computed here.
        /// </summary>
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
        }
    }

    public static class PlayableOutputExtensions
    {
        public static void SetSourcePlayable<U, V>(this U output, V value)
            where U : struct, IPlayableOutput where V : struct, IPlayable
        {
            output.Node.inputs[0] = value.Node;
        }
    }
}
