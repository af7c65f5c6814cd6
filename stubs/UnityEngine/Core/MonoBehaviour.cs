// Stand-in for Unity's UnityEngine.MonoBehaviour (base of game scripts: coroutines, Invoke by name) and
// the coroutine types YieldInstruction, Coroutine, WaitForSeconds.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        // Calls the method (public or private, no parameter) after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            var m = Lifecycle.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            Host.invokes.Add(new Host.PendingInvoke { target = this, method = m, at = Time.timeD + Math.Max(0f, time) });
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal int lastStepFrame = -1;
        Coroutine waitCo;          // a nested coroutine this one waits for
        double waitUntil = -1;     // scaled time
        AsyncOperation waitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready
        {
            get
            {
                if (waitCo != null) return waitCo.done;
                if (waitOp != null) return waitOp.isDone;
                if (waitUntil >= 0) return Time.timeD + 1e-5 >= waitUntil;
                return true;
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            waitCo = null; waitOp = null; waitUntil = -1;
            bool more = false;
            Lifecycle.Call(() => more = routine.MoveNext());
            if (!more || done) { done = true; return; }
            switch (routine.Current)
            {
                case WaitForSeconds w: waitUntil = Time.timeD + w.seconds; break;
                case Coroutine c: waitCo = c; break;
                case IEnumerator e: waitCo = owner.StartCoroutine(e); break;
                case AsyncOperation op: waitOp = op; break;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
