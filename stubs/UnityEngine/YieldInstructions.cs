// Stands in for Unity's coroutine yields: YieldInstruction, WaitForSeconds (simulated time),
// WaitForEndOfFrame and Coroutine (the handle StartCoroutine returns).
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

        internal Coroutine()
        {
        }
    }
}
