// Plain stand-in of the Unity engine: coroutines and what they may wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Waited on by a coroutine until isDone.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Runs its routine, and the routines it yields, on its host; it stops with the host.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour host;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private int waitFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour host, IEnumerator routine)
        {
            this.host = host;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

        /// <summary>
        /// Whether the coroutine may go on in this phase of the frame.
        /// </summary>
        internal bool Ready(bool endOfFrame)
        {
            switch (waitingOn)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case AsyncOperation operation:
                    return !endOfFrame && operation.isDone && waitFrame < EngineLoop.frame;
                case Coroutine other:
                    return !endOfFrame && other.done;
                default:
                    return !endOfFrame && waitFrame < EngineLoop.frame;
            }
        }

        /// <summary>
        /// Runs to the next yield; a yielded routine runs at once, nested.
        /// </summary>
        internal void Step()
        {
            while (true)
            {
                if (host == null || !host.gameObject.activeInHierarchy)
                {
                    done = true;
                    return;
                }
                bool next;
                try
                {
                    next = stack.Peek().MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!next)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        return;
                    }
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                waitFrame = EngineLoop.frame;
                return;
            }
        }
    }
}
