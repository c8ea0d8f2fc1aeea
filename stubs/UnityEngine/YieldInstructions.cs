// Stands in for Unity's coroutine yields: YieldInstruction, WaitForSeconds (simulated time),
// WaitForEndOfFrame, Coroutine (the handle StartCoroutine returns) and CustomYieldInstruction.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
        internal bool done;
        internal bool running;
        internal EngineLoop.WaitKind wait;
        internal double wakeTime;
        internal int wakeFrame;
        internal Coroutine waitFor;
        internal object waitObject;

        internal Coroutine()
        {
        }
    }

    // A yield that waits while keepWaiting is true (checked once a frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }
}
